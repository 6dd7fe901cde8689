/*
 * Drives the level-5 cinema from the locked entry to the map. It builds the level, its popups and
 * the scenes it loads by hand: the constructor registers builders for the teaser scene, the map
 * scene and three prefabs, and BuildLevel wires the controller, guests, props and tools. Enter
 * unlocks the level with a rewarded video and PlayAllTasks performs the five tool tasks. The two
 * flow tests then follow the story into the teaser and the map, with or without skipping. Helpers
 * count clip plays from each AudioSource's play log and read the check-list ticks. Two further
 * tests exercise the popcorn and glasses-fix popups alone.
 */
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MovieTheaterTests : GameTest
{
    /// <summary>
    /// Assigned only when the NextApp scene builder runs, so it stays null in any test that never
    /// reaches the teaser scene.
    /// </summary>
    NextAppControll m_teaser;

    public MovieTheaterTests()
    {
        Canvases();
        // The root is kept inactive while the component is filled, so the component only wakes
        // once its voices are already assigned.
        EngineHost.RegisterScene(UIController.NextAppScene, () =>
        {
            GameObject root = Node("NextApp");
            root.SetActive(false);
            m_teaser = Fill<NextAppControll>(root);
            // Five clips, voice0 to voice4; the full-flow test expects voice0 with the first
            // teaser line and voice4 once the last line shows.
            m_teaser.voices = Enumerable.Range(0, 5).Select(i => Resources.Load<AudioClip>("NextApp/voice" + i)).ToArray();
            root.SetActive(true);
        });
        EngineHost.RegisterScene(UIController.MapScene, () =>
        {
            GameObject map = Node("Map");
            map.SetActive(false);
            map.AddComponent<MapManager>();
            // The button-list controller is wired before the map is activated, for the same reason
            // as the teaser root.
            Fill<MapUIController>(map).publicBtnListController = Fill<PublicBtnListController>(Node("publicBtnList", map.transform));
            map.SetActive(true);
        });
        Prefab<ToolsImageLoader>("SecondTool/DrinkTools", bar =>
        {
            // Three cups one unit apart on x; the drink task clicks the one at index 1 in child
            // order, the middle cup.
            for (int i = 0; i < 3; i++)
            {
                GameObject cup = Node("cup" + i, bar.transform, new Vector3(i, 0, 0));
                cup.AddComponent<Image>().sprite = Resources.Load<Sprite>("Drinks/cup" + i);
                cup.AddComponent<CollisionClickTool>();
            }
        });
        Prefab<PopcornView>("PopView/PopcornView", v =>
        {
            // Layout: the ingredients sit on y = -2 at x = -2, 0 and 2, the push target sits above
            // at y = 1, and the start button sits at x = 3.
            v.machine = Node("machine", v.content).AddComponent<Animator>();
            // pushTarget has to be assigned before the Ingredient calls, because each ingredient
            // copies it as its only collision target.
            v.pushTarget = Box(Node("pushTarget", v.content, new Vector3(0, 1, 0)));
            v.popcornBowlTool = Ingredient(v, "bowl", -2);
            v.oliveOilTool = Ingredient(v, "oil", 0);
            v.saltTool = Ingredient(v, "salt", 2);
            v.startBtn = Node("startBtn", v.content, new Vector3(3, 1, 0)).AddComponent<CollisionClickTool>();
            // The start button gets its own collider so that Click can hit it.
            v.startBtn.colliders = new Collider2D[] { Box(v.startBtn.gameObject) };
            v.popcornParticle = Node("popcorn", v.content).AddComponent<ParticleSystem>();
        });
        Prefab<GlassesFixView>("PopView/GlassesFixView", v =>
        {
            v.pieces = new List<FixPiece>();
            for (int i = 0; i < 2; i++)
            {
                // i * 2 - 1 places the outlines at x = -1 and x = 1. Each piece starts 2.5 units
                // below its outline and is bound to it through collidersContainer.
                GameObject outline = Node("outline" + i, v.content, new Vector3(i * 2 - 1, 1, 0));
                // The half alpha lets the glasses test see the outline turn fully white once its
                // piece is placed.
                outline.AddComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                Box(outline);
                FixPiece piece = Node("piece" + i, v.content, new Vector3(i * 2 - 1, -1.5f, 0)).AddComponent<FixPiece>();
                piece.collidersContainer = outline.transform;
                v.pieces.Add(piece);
            }
        });
    }

    static BoxCollider2D Box(GameObject go, float w = 1, float h = 1)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        return box;
    }

    /// <summary>
    /// Every ingredient collides only with the popup's push target, and each carries a
    /// push_particle child.
    /// </summary>
    static CollisionEnterTool Ingredient(PopcornView v, string name, float x)
    {
        CollisionEnterTool tool = Node(name, v.content, new Vector3(x, -2, 0)).AddComponent<CollisionEnterTool>();
        tool.colliders = new[] { v.pushTarget };
        Node("push_particle", tool.transform).AddComponent<ParticleSystem>();
        return tool;
    }

    static SkeletonAnimation Actor(Transform parent, string name, float x, float y)
    {
        GameObject go = Node(name, parent, new Vector3(x, y, 0));
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<SkeletonAnimation>();
    }

    /// <summary>
    /// The prop starts fully transparent, with a collider for the tools to hit. The tests read its
    /// alpha reaching 1 as the sign that the task's result is shown.
    /// </summary>
    static SpriteRenderer Prop(Transform parent, string name, float x, float y, float w, float h)
    {
        GameObject go = Node(name, parent, new Vector3(x, y, 0));
        Box(go, w, h);
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.color = new Color(1, 1, 1, 0);
        return sr;
    }

    static Animator Guest(Transform parent, string name, float x, float y, out SpriteRenderer glasses)
    {
        // The body's own 1x1 box is what the heart tool targets on the man.
        GameObject body = Node(name, parent, new Vector3(x, y, 0));
        Box(body);
        // The glasses are handed back through out, so BuildLevel can store them straight into the
        // npc's fields.
        glasses = Prop(body.transform, "glasses", 0, 0.5f, 0.8f, 0.3f);
        return body.AddComponent<Animator>();
    }

    static CollisionEnterTool Tool(MovieTheaterController c, string name, float y, params Collider2D[] targets)
    {
        // Each tool gets its own slot under the tools plate, at x = -4.5. The check-list entry is
        // given the same name as the tool, because Ticked finds it by that name.
        GameObject go = Node(name, Node("slot_" + name, c.toolsPlate.transform).transform, new Vector3(-4.5f, y, 0));
        go.AddComponent<Image>().sprite = Resources.Load<Sprite>("Tools/" + name);
        CollisionEnterTool tool = go.AddComponent<CollisionEnterTool>();
        tool.colliders = targets;
        // The tick starts inactive; the controller shows it when the task is done.
        Node("tick", Node(name, c.publicBtnListController.checkList).transform).SetActive(false);
        return tool;
    }

    /// <summary>The cinema scene: tool plate, check list, guests, props, drink bar and the story.</summary>
    static MovieTheaterController BuildLevel()
    {
        GameObject root = Node("MovieTheater");
        // As with the scene builders, the root stays inactive until every field is wired.
        root.SetActive(false);
        Transform t = root.transform;
        MovieTheaterController c = root.AddComponent<MovieTheaterController>();
        // GameObject.Find returns null if the canvas is not in the scene at this point.
        c.uiCanvas = GameObject.Find("Level/CanvasUI").transform;
        c.popcorn = Prop(t, "popcorn", 0.5f, -2.5f, 1, 1);
        c.drink = Prop(t, "drink", 2, -2.5f, 1, 1);

        MovieTheaterNpc n = Node("Npc", t).AddComponent<MovieTheaterNpc>();
        n.aniMan = Guest(n.transform, "man", 0, 2, out n.glassesOfMan);
        n.aniGirl2 = Guest(n.transform, "girl2", 3, 0, out n.glassesOfGirl2);
        n.aniSleepyMan = Actor(n.transform, "sleepy", -1.5f, 1.5f);
        n.aniHeart = Actor(n.transform, "heart", 1, 2);
        n.aniHearts = Actor(n.transform, "hearts", 2, 2);
        n.hornParticles = new[] { Node("hornFx", n.transform).AddComponent<ParticleSystem>() };
        c.npc = n;

        c.toolsPlate = Node("ToolsPlate", t).AddComponent<ToolsPlate>();
        c.toolsPlate.hideOffsetX = -3;
        c.publicBtnListController = Fill<PublicBtnListController>(Node("PublicBtnList", t));
        // The tools run down the plate from y = 2.5 to y = -2.5 in steps of 1.25.
        c.popcornTool = Tool(c, "popcornTool", 2.5f, c.popcorn.GetComponent<Collider2D>());
        c.drinkTool = Tool(c, "drinkTool", 1.25f, c.drink.GetComponent<Collider2D>());
        // One glasses tool serves both guests: it targets the man's glasses and girl2's glasses.
        c.glassesTool = Tool(c, "glassesTool", 0, n.glassesOfMan.GetComponent<Collider2D>(), n.glassesOfGirl2.GetComponent<Collider2D>());
        // Actor adds no collider, so the sleeper gets a box here for the horn to hit.
        c.hornTool = Tool(c, "hornTool", -1.25f, Box(n.aniSleepyMan.gameObject));
        c.heartTool = Tool(c, "heartTool", -2.5f, n.aniMan.GetComponent<Collider2D>());
        c.secondTools = Node("SecondTools", t, new Vector3(0, -3, 0)).AddComponent<SecondTools>();

        // Active from the start, so its Start freezes the actors before PlayStory (MovieTheaterStory:37).
        MovieTheaterStory s = Node("Story", t).AddComponent<MovieTheaterStory>();
        s.controller1 = Node("controller1", s.transform).transform;
        s.man = Actor(s.controller1, "storyMan", 0.5f, 0);
        s.girl2 = Actor(s.controller1, "storyGirl2", -0.5f, 0);
        s.girl1 = Actor(s.transform, "storyGirl1", 2, 0);
        Fill<MovieTheaterStory>(s.gameObject);
        c.storyAnimation = s;

        Fill<MovieTheaterController>(root);
        // Both are hidden at first; Enter expects the book to stay closed until the rewarded
        // video.
        c.book.SetActive(false);
        c.btnSkip.SetActive(false);
        root.SetActive(true);
        return c;
    }

    static T Open<T>(string path) where T : PopView
    {
        // The prefab comes from Resources, where the constructor's Prefab builders apply.
        T v = Object.Instantiate(Resources.Load<GameObject>(path)).GetComponent<T>();
        // Passing false keeps the prefab's local layout under the canvas. show then pops the view
        // out from x = -4.
        v.transform.SetParent(GameObject.Find("Level/CanvasUI").transform, false);
        v.show(new Vector3(-4, 0, 0));
        return v;
    }

    /// <summary>
    /// Counts every logged play of the clip across all of the AudioManager's sources. Repeats are
    /// counted, so a second play of the same clip gives 2.
    /// </summary>
    static int Plays(string path)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        return AudioManager.Instance.GetComponents<AudioSource>().Sum(s => s.m_playLog.Count(x => x == clip));
    }

    static bool Playing(string path)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        return AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip == clip);
    }

    static bool Ticked(MovieTheaterController c, string tool)
    {
        // Transform.Find returns null for a missing entry, so an unknown tool name throws here
        // instead of reading as unticked.
        return c.publicBtnListController.checkList.Find(tool).Find("tick").gameObject.activeSelf;
    }

    static void Pour(PopcornView v, CollisionEnterTool tool)
    {
        // The 2.5 s wait lets each pour finish before the next one starts.
        Drag(tool.gameObject, v.pushTarget.transform.position);
        EngineHost.Run(2.5f);
    }

    static void Repair(GlassesFixView v)
    {
        // The 0.6 s wait covers the popup's show tween before the pieces are dragged onto their
        // own outlines.
        EngineHost.Run(0.6f);
        foreach (FixPiece piece in v.pieces)
        {
            Drag(piece.gameObject, piece.collidersContainer.position);
        }
    }

    /// <summary>
    /// Level 5 as the map leaves it (the highest level reached, MaxAvailableId cannot pass 5): the
    /// lock overlay comes first and the player lifts it with a rewarded video.
    /// </summary>
    static MovieTheaterController Enter()
    {
        // Both the highest available level and the current level are set to 5 before the
        // controller wakes.
        GameData.Instance.setMaxAvailableId(5);
        GameData.Instance.CurrentLevelId = 5;
        MovieTheaterController c = BuildLevel();
        // The MiniShopController is the lock overlay; it has up to 3 s to appear.
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<MiniShopController>() != null, 3));
        // One more frame passes before the snoring loop is checked.
        EngineHost.Step();
        Assert.True(Playing("Lv5/snoring"));
        Assert.False(c.book.activeSelf);
        // This makes the next ad grant its reward, so pressing the free button unlocks the level.
        PluginManager.Instance.RewardNextAd();
        Press(Object.FindObjectOfType<MiniShopController>().btnGetFree);
        Assert.True(EngineHost.RunUntil(() => c.book.activeSelf, 2));
        // The story voice plays exactly once while the book is open.
        Assert.Equal(1, Plays("Lv5/lv5story"));
        // The book may stay open up to 10 s. The extra 1.2 s lets the closing settle before any
        // task starts.
        Assert.True(EngineHost.RunUntil(() => !c.book.activeSelf, 10));
        EngineHost.Run(1.2f);
        return c;
    }

    static void PlayAllTasks(MovieTheaterController c)
    {
        MovieTheaterNpc n = c.npc;
        // The horn task: the sleeper switches to standby, the snoring stops, both guests smile,
        // and the tick follows within 1 s.
        Drag(c.hornTool.gameObject, n.aniSleepyMan.transform.position);
        EngineHost.Run(1.5f);
        Assert.Equal("standby", n.aniSleepyMan.state.GetCurrent(0).Animation.name);
        Assert.False(Playing("Lv5/snoring"));
        Assert.True(n.aniMan.GetBool("Smile") && n.aniGirl2.GetBool("Smile"));
        Assert.True(EngineHost.RunUntil(() => Ticked(c, "hornTool"), 1));

        Drag(c.popcornTool.gameObject, c.popcorn.transform.position);
        PopcornView pop = Object.FindObjectOfType<PopcornView>();
        // The 3 s wait covers the popup opening before the first pour.
        EngineHost.Run(3);
        Pour(pop, pop.popcornBowlTool);
        Pour(pop, pop.oliveOilTool);
        Pour(pop, pop.saltTool);
        Click(pop.startBtn.gameObject);
        // The tick waits for the machine: it is absent right after the start click and must appear
        // within 10 s.
        Assert.False(Ticked(c, "popcornTool"));
        Assert.True(EngineHost.RunUntil(() => Ticked(c, "popcornTool"), 10));
        EngineHost.Run(0.5f);
        Assert.Equal(1f, c.popcorn.color.a, 2);
        // The horn woke the sleeper only for a while.
        Assert.Equal("sleepping", n.aniSleepyMan.state.GetCurrent(0).Animation.name);
        Assert.True(Playing("Lv5/snoring"));
        // The horn works again, with the same result as the first time. It adds no second tick and
        // no second pencil sound, as the count of 5 at the end shows.
        Drag(c.hornTool.gameObject, n.aniSleepyMan.transform.position);
        EngineHost.Run(1.5f);
        Assert.Equal("standby", n.aniSleepyMan.state.GetCurrent(0).Animation.name);
        Assert.False(Playing("Lv5/snoring"));

        Sprite toolCup = c.drinkTool.tool_default_Image.sprite;
        Drag(c.drinkTool.gameObject, c.drink.transform.position);
        // Dropping the drink tool at once shows the tool's own cup sprite on the drink prop.
        Assert.Equal(toolCup, c.drink.sprite);
        EngineHost.Run(2.5f);
        CollisionClickTool cup = c.secondTools.GetComponentsInChildren<CollisionClickTool>()[1];
        // Before RewardNextAd, clicking the middle cup leaves the drink unchanged. After the
        // reward, two clicks with a second between them put the cup's sprite on the drink.
        Click(cup.gameObject);
        EngineHost.Run(1);
        Assert.Equal(toolCup, c.drink.sprite);
        PluginManager.Instance.RewardNextAd();
        Click(cup.gameObject);
        EngineHost.Run(1);
        Click(cup.gameObject);
        EngineHost.Run(1);
        Assert.Equal(cup.tool_default_Image.sprite, c.drink.sprite);
        // Pressing the bar's select button confirms the cup and ticks the drink task within 2 s.
        Press(c.secondTools.GetComponentInChildren<ToolsImageLoader>().selectBtn);
        Assert.True(EngineHost.RunUntil(() => Ticked(c, "drinkTool"), 2));

        // The man's glasses are already shown (alpha 1) and open no fix popup. Only girl2's
        // glasses, still at alpha 0, open the GlassesFixView.
        Drag(c.glassesTool.gameObject, n.glassesOfMan.transform.position);
        EngineHost.Run(0.5f);
        Assert.Equal(1f, n.glassesOfMan.color.a, 2);
        Assert.Null(Object.FindObjectOfType<GlassesFixView>());
        Drag(c.glassesTool.gameObject, n.glassesOfGirl2.transform.position);
        Assert.Equal(0f, n.glassesOfGirl2.color.a);
        Assert.False(Ticked(c, "glassesTool"));
        Repair(Object.FindObjectOfType<GlassesFixView>());
        Assert.True(Ticked(c, "glassesTool"));
        EngineHost.Run(0.5f);
        Assert.Equal(1f, n.glassesOfGirl2.color.a, 2);

        // The heart tool fires Heart on both guests and shows both heart effects. While this runs
        // the tool is scaled to zero. Within 9 s the task ticks, the scale returns to one and the
        // effects hide.
        Drag(c.heartTool.gameObject, n.aniMan.transform.position);
        EngineHost.Run(0.5f);
        Assert.True(n.aniMan.m_triggerLog.Contains("Heart") && n.aniGirl2.m_triggerLog.Contains("Heart"));
        Assert.True(n.aniHeart.gameObject.activeSelf && n.aniHearts.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, c.heartTool.transform.localScale);
        Assert.False(Ticked(c, "heartTool"));
        Assert.True(EngineHost.RunUntil(() => Ticked(c, "heartTool"), 9));
        Assert.Equal(Vector3.one, c.heartTool.transform.localScale);
        Assert.False(n.aniHeart.gameObject.activeSelf || n.aniHearts.gameObject.activeSelf);
        // Five pencil sounds, one for each ticked task: horn, popcorn, drink, glasses and heart.
        Assert.Equal(5, Plays("UI/pencil"));
    }

    [Fact]
    public void CinemaRunsBookSnoringAndFiveTasksThenTheStoryTheNextAppTeaserAndTheMap()
    {
        MovieTheaterController c = Enter();
        PlayAllTasks(c);
        Assert.False(Playing("Lv5/snoring"));
        Assert.True(EngineHost.RunUntil(() => TalkUIController.instance != null, 3));
        Assert.True(c.btnSkip.activeSelf);
        // A time scale of 1 means the story actors are playing, not frozen.
        Assert.Equal(1f, c.storyAnimation.man.state.TimeScale);
        EngineHost.Run(30);
        // After 30 s the completion is still unrecorded; ToCompleteId becomes 5 only once the
        // teaser scene is active.
        Assert.Equal(0, GameData.Instance.ToCompleteId);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == UIController.NextAppScene, 15));
        Assert.Equal(5, GameData.Instance.ToCompleteId);

        // The teaser types each line with its voice, then the map takes the completion.
        string first = "Next on Cheerleader's Revenge.";
        Assert.True(EngineHost.RunUntil(() => m_teaser.msg.text.Length > 0, 3));
        // The argument order checks that the shown text is a prefix of the first line. Together
        // with the next check, which finds it shorter, this shows the line is typed out gradually.
        Assert.StartsWith(m_teaser.msg.text, first);
        Assert.True(m_teaser.msg.text.Length < first.Length);
        Assert.Equal(1, Plays("NextApp/voice0"));
        // Only the first voice has played so far; each line brings its own voice.
        Assert.Equal(0, Plays("NextApp/voice1"));
        Assert.True(EngineHost.RunUntil(() => m_teaser.msg.text.StartsWith("More drama"), 30));
        Assert.Equal(1, Plays("NextApp/voice4"));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == UIController.MapScene, 15));
        EngineHost.Run(0.5f);
        // On the map, ToCompleteId is back to 0 and the completion is stored in PlayerPrefs under
        // the level-5 key.
        Assert.Equal(0, GameData.Instance.ToCompleteId);
        Assert.Equal(1, PlayerPrefs.GetInt("GameData_LevelComplete_5"));
    }

    [Fact]
    public void SkipCutsTheStoryAndTalkShortAndEndsOnTheNextAppTeaser()
    {
        MovieTheaterController c = Enter();
        PlayAllTasks(c);
        Assert.True(EngineHost.RunUntil(() => c.btnSkip.activeSelf, 3));
        // The extra 3 s lets the story start before it is skipped.
        EngineHost.Run(3);
        Press(c.btnSkip);
        // Skipping freezes the story actors (time scale 0) and removes the talk box at once.
        Assert.Equal(0f, c.storyAnimation.man.state.TimeScale);
        Assert.True(TalkUIController.instance == null);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == UIController.NextAppScene, 5));
        Assert.Equal(5, GameData.Instance.ToCompleteId);
    }

    [Fact]
    public void PopcornTakesBowlOilAndSaltInTurnThenTheStartButtonRunsTheMachine()
    {
        PopcornView v = Open<PopcornView>("PopView/PopcornView");
        int finished = 0, unfinished = 0;
        v.PopcornFinished += () => finished++;
        v.PopcornUnfinished += () => unfinished++;
        EngineHost.Run(3);
        // After 3 s the machine has received OpenLid.
        Assert.Contains("OpenLid", v.machine.m_triggerLog);
        // Out of turn: the oil does not move and the start button does nothing before three pours.
        Vector3 oilHome = v.oliveOilTool.transform.position;
        // The oil is poured before the bowl, which is out of turn.
        Pour(v, v.oliveOilTool);
        Click(v.startBtn.gameObject);
        EngineHost.Run(1);
        Assert.Equal(oilHome, v.oliveOilTool.transform.position);
        Assert.Equal(0, Plays("Lv5/Press_button"));
        Pour(v, v.popcornBowlTool);
        // The counter shows the pours made out of three.
        Assert.Equal("1 / 3", v.compress.text);
        // A tool that has been poured can no longer be dragged.
        Assert.False(v.popcornBowlTool.drag.enabled);
        Pour(v, v.oliveOilTool);
        Assert.Equal("2 / 3", v.compress.text);
        Pour(v, v.saltTool);
        Assert.Equal("3 / 3", v.compress.text);
        Click(v.startBtn.gameObject);
        EngineHost.Run(4);
        Assert.Equal(1, Plays("Lv5/Press_button"));
        Assert.Contains("CloseLid", v.machine.m_triggerLog);
        Assert.True(v.popcornParticle.isPlaying);
        // The machine is running, but the finished event has not fired yet.
        Assert.Equal(0, finished);
        // Closed while the finished popcorn is on show: it closes at once, as finished.
        EngineHost.Run(2.5f);
        Press(v.btnClose);
        EngineHost.Run(1);
        Assert.Equal(1, finished);
        Assert.Equal(0, unfinished);
        // Unity's overloaded == reports a destroyed view as null, so closing destroys the popup.
        Assert.True(v == null);

        // Closed early: only PopcornUnfinished.
        PopcornView early = Open<PopcornView>("PopView/PopcornView");
        // The counters are shared with the first view, so the expected totals go from 1 and 0 to 1
        // and 1.
        early.PopcornFinished += () => finished++;
        early.PopcornUnfinished += () => unfinished++;
        EngineHost.Run(3);
        Press(early.btnClose);
        EngineHost.Run(1);
        Assert.Equal(1, finished);
        Assert.Equal(1, unfinished);
        Assert.True(early == null);
    }

    [Fact]
    public void GlassesRepairSucceedsOnlyWhenEveryPieceSitsOnItsOwnOutline()
    {
        GlassesFixView v = Open<GlassesFixView>("PopView/GlassesFixView");
        int success = 0;
        v.OnSuccess += () => success++;
        // The 0.6 s wait covers the show tween, as in Repair.
        EngineHost.Run(0.6f);
        FixPiece a = v.pieces[0], b = v.pieces[1];
        Vector3 home = a.transform.position;
        // Piece a is dropped on b's outline. It must stay active and return to within 0.01 of its
        // start.
        Drag(a.gameObject, b.collidersContainer.position);
        EngineHost.Run(0.5f);
        Assert.True(a.gameObject.activeSelf);
        Assert.True((a.transform.position - home).magnitude < 0.01f);
        Drag(a.gameObject, a.collidersContainer.position);
        // On its own outline the piece hides and the outline turns fully white. OnSuccess waits
        // until no piece is left.
        Assert.False(a.gameObject.activeSelf);
        Assert.Equal(Color.white, a.collidersContainer.GetComponent<Image>().color);
        Assert.Equal(0, success);
        Assert.True(v.isShow);
        Drag(b.gameObject, b.collidersContainer.position);
        Assert.Equal(1, success);
        // After the last piece, success fires once and the view deactivates itself within 1.5 s.
        Assert.True(EngineHost.RunUntil(() => !v.gameObject.activeSelf, 1.5f));
    }
}
