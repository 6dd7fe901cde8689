/*
 * Tests the dining room level (level id 2) as a whole run and through each task. The constructor
 * makes the canvases and registers the flower bar, the juice pop-up and the tableware pop-up.
 * StartLevel wires a DiningRoomController by hand: two dust patches and a broom, a match with its
 * box and two candles, and vase, table and cup targets for the other tools. It also wires the
 * story rig. Sweep, LightCandles, MixJuice, Choose and PlaceAll each complete one task with raw
 * drag events or clicks and fixed waits, so the full-run test can chain them with the broom first.
 */
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DiningRoomTests : GameTest
{
    /// <summary>
    /// Set by StartLevel and read by Ticked and the task helpers.
    /// </summary>
    private DiningRoomController m_level;
    /// <summary>
    /// The two dust patches, at x -1 and 1 under the dust object, in that order.
    /// </summary>
    private Transform[] m_dust;
    /// <summary>
    /// The two candles, at x -2.5 and -1, in the order the match test lights them.
    /// </summary>
    private Transform[] m_candles;

    public DiningRoomTests()
    {
        Canvases();
        // Three flower samples sit at x 0, 1 and 2. The full run clicks the third one.
        Prefab<ToolsImageLoader>("SecondTool/FlowerTools", bar =>
        {
            for (int i = 0; i < 3; i++)
                Tool<CollisionClickTool>("flower" + i, bar.transform, new Vector3(i, 3));
        });
        Prefab<JuiceView>("PopView/JuiceView", v =>
        {
            // The jar is a 1.5 box at the view's origin. Each juice uses it as its collider
            // container, so a drop anywhere on the jar counts.
            Collider2D jar = Box("jar", v.transform, Vector3.zero, 1.5f);
            v.pushPoint.localPosition = new Vector3(0, 1.2f);
            v.juices = new List<JuiceViewJuice>();
            // Four juices sit at x -3, -1, 1 and 3 (from 2i - 3), and each has its own colour so
            // the mixed result can be traced. Juice 2, for example, has colour (0.4, 1, 0.5).
            for (int i = 0; i < 4; i++)
            {
                var j = Tool<JuiceViewJuice>("juice" + i, v.transform, new Vector3(2 * i - 3, -2.5f));
                j.collidersContainer = jar.transform;
                j.juice = Node("juice", j.transform).AddComponent<Image>();
                j.juice.color = new Color(0.2f * i, 1, 0.5f, 1);
                j.juiceTag = Node("tag", j.transform).AddComponent<Image>();
                j.lid = Node("lid", j.transform, Vector3.up).transform;
                v.juices.Add(j);
            }
            // There are three prompt slots. The view chooses each slot's juice index, so the
            // helpers read p.index instead of fixed numbers.
            v.prompt = Enumerable.Range(0, 3).Select(i => new JuiceView.PromptElement
            {
                tag = Node("tag" + i, v.transform).AddComponent<Image>(),
                juice = Node("juice" + i, v.transform).AddComponent<Image>(),
                bottle = Node("bottle" + i, v.transform).AddComponent<Image>(),
            }).ToList();
            v.spoon = Tool<CollisionEnterTool>("spoon", v.transform, new Vector3(-2, 1), jar);
            v.spoonAni = v.spoon.gameObject.AddComponent<Animator>();
            v.spoonPushParticle = Node("spoonPush", v.transform).AddComponent<ParticleSystem>();
            v.pushParticle = Node("push", v.transform).AddComponent<ParticleSystem>();
        });
        Prefab<TablewareView>("PopView/TablewareView", v =>
        {
            v.chooseBtns = new List<CollisionClickTool>();
            // There are two set buttons at x -1 and 1. Each is hit through its own collider and
            // carries toolIndex 0 or 1, the value the tableware test expects from OnSuccess.
            for (int i = 0; i < 2; i++)
            {
                var c = Tool<CollisionClickTool>("set" + i, v.chooseContainer, new Vector3(2 * i - 1, 0));
                c.colliders = new Collider2D[] { Box("hit", c.transform, Vector3.zero) };
                c.toolIndex = i;
                v.chooseBtns.Add(c);
            }
            v.piecePoints = new List<RectTransform>();
            v.pieces = new List<FixPiece>();
            v.pieceShadows = new List<Image>();
            // There are eight outlines at x -3.5 to 3.5, all at y 1. Each piece starts at its
            // point at y -2, and the only target of each piece is its own outline, so a piece
            // dropped on another outline does not fit.
            for (int i = 0; i < 8; i++)
            {
                Collider2D outline = Box("outline" + i, v.tableContainer, new Vector3(i - 3.5f, 1), 0.6f);
                v.pieceShadows.Add(outline.gameObject.AddComponent<Image>());
                v.piecePoints.Add((RectTransform)Node("point" + i, v.toolContainer, new Vector3(i - 3.5f, -2)).transform);
                var piece = Tool<FixPiece>("piece" + i, v.toolContainer, Vector3.zero, outline);
                piece.collidersContainer = outline.transform;
                v.pieces.Add(piece);
            }
        });
    }

    /// <summary>
    /// Every tool gets an Image before the tool component. Targets may be empty, as for the broom
    /// and the match.
    /// </summary>
    private static T Tool<T>(string name, Transform parent, Vector3 pos, params Collider2D[] targets) where T : BaseTool
    {
        T tool = Node(name, parent, pos).AddComponent<Image>().gameObject.AddComponent<T>();
        tool.colliders = targets;
        return tool;
    }

    /// <summary>
    /// Makes a square box collider with the given side length on a new child.
    /// </summary>
    private static BoxCollider2D Box(string name, Transform parent, Vector3 pos, float size = 1f)
    {
        BoxCollider2D box = Node(name, parent, pos).AddComponent<BoxCollider2D>();
        box.size = Vector2.one * size;
        return box;
    }

    /// <summary>The dining room scene as the level's scene would hold it, started as the map leaves it.</summary>
    private void StartLevel()
    {
        GameData.Instance.setMaxAvailableId(3);
        GameData.Instance.CurrentLevelId = 2;
        GameObject root = Node("DiningRoom");
        // The root stays inactive until every field is set, so Unity does not call Awake on its
        // components before they are wired.
        root.SetActive(false);
        m_level = root.AddComponent<DiningRoomController>();
        // The UI canvas is found by path, so this depends on the canvases that the constructor
        // made.
        m_level.uiCanvas = GameObject.Find("Level/CanvasUI").transform;
        Fill<DiningRoomController>(root);
        // The skip button starts hidden. The full run presses it during the story.
        m_level.btnSkip.SetActive(false);
        m_level.flower.transform.localPosition = new Vector3(1, 1);
        m_level.tableware.transform.localPosition = new Vector3(2.5f, -1);
        m_level.cupJuice.transform.localPosition = new Vector3(3, 1.5f);
        m_level.fullBottleTarPos.localPosition = new Vector3(2.5f, 2.2f);
        Collider2D vase = m_level.flower.gameObject.AddComponent<BoxCollider2D>();
        Collider2D table = m_level.tableware.gameObject.AddComponent<BoxCollider2D>();
        Collider2D cup = m_level.cupJuice.gameObject.AddComponent<BoxCollider2D>();

        m_level.toolsPlate = Node("toolsPlate", root.transform).AddComponent<ToolsPlate>();
        var checkList = Fill<PublicBtnListController>(Node("publicBtns", root.transform));
        m_level.publicBtnListController = checkList;
        // Each slot adds a check-list entry with a hidden tick. Ticked looks up toolName +
        // "/tick", so every slot name is expected to equal the toolName of its tool.
        Transform Slot(string toolName)
        {
            Node("tick", Node(toolName, checkList.checkList).transform).SetActive(false);
            return Node(toolName + "Slot", m_level.toolsPlate.transform).transform;
        }

        m_level.dust = Fill<DiningRoomDust>(Node("dust", root.transform, new Vector3(0, -2.5f)));
        m_level.dust.dustpanTar.localPosition = new Vector3(3, 0);
        // Both patches are 0.8 boxes with their colliders disabled at the start. The sweep test
        // follows where they are reparented.
        m_dust = new[] { -1f, 1f }.Select(x => Box("dust" + x, m_level.dust.transform, new Vector3(x, 0), 0.8f)).Select(c => { c.enabled = false; return c.transform; }).ToArray();
        m_level.broomTool = Tool<RubTool>("broomTool", Slot("broomTool"), new Vector3(-4, 3));
        // Two rubs per patch. Sweep gives each patch exactly two, and the dust test shows that a
        // patch given one rub stays.
        m_level.broomTool.rubCount = 2;
        m_level.broomTool.collidersContainer = m_level.dust.transform;
        m_level.flowerTool = Tool<CollisionEnterTool>("flowerTool", Slot("flowerTool"), new Vector3(-4, 1.5f), vase);

        DiningRoomMatch match = Tool<DiningRoomMatch>("matchTool", Slot("matchTool"), new Vector3(-4, 0));
        // The match's trigger point is its tip, and the tip carries the fire particle that the
        // match test watches.
        match.gameObject.AddComponent<UGUIDrag>().triggerPos = Node("tip", match.transform).transform;
        Node("fire", match.drag.triggerPos).AddComponent<ParticleSystem>();
        match.fireMatch = new Sprite();
        match.matchBox = Fill<DiningRoomMatchBox>(Node("matchBox", root.transform, new Vector3(0, 2)));
        // The box is 2 by 1 at (0, 2), the point that LightCandles rubs over to strike the match.
        match.matchBox.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
        match.candles = Node("candles", root.transform).transform;
        m_candles = new[] { -2.5f, -1f }.Select(x => Box("candle" + x, match.candles, new Vector3(x, 0.5f), 0.5f).transform).ToArray();
        foreach (Transform candle in m_candles)
            Node("flame", candle).AddComponent<ParticleSystem>();
        m_level.matchTool = match;

        // The empty and full bottles share one slot and one position. The full bottle stays hidden
        // until the juice is mixed.
        Transform bottleSlot = Slot("emptyBottleTool");
        m_level.emptyBottleTool = Tool<CollisionClickTool>("emptyBottleTool", bottleSlot, new Vector3(-4, -1.5f), cup);
        m_level.fullBottleTool = Tool<CollisionEnterTool>("fullBottleTool", bottleSlot, new Vector3(-4, -1.5f), cup);
        m_level.fullBottleTool.gameObject.SetActive(false);
        m_level.tablewareTool = Tool<CollisionEnterTool>("tablewareTool", Slot("tablewareTool"), new Vector3(-4, -3), table);

        m_level.secondTools = Node("secondTools", root.transform).AddComponent<SecondTools>();
        DiningRoomStory story = Fill<DiningRoomStory>(Node("story", root.transform));
        story.girl1 = Node("girl1", story.transform).AddComponent<SkeletonAnimation>();
        story.girl2 = Node("girl2", story.transform).AddComponent<SkeletonAnimation>();
        story.man = Node("man", story.transform).AddComponent<SkeletonAnimation>();
        // The story starts inactive, and the full run expects it to be shown after the last task.
        story.gameObject.SetActive(false);
        m_level.storyAnimation = story;
        root.SetActive(true);
    }

    /// <summary>
    /// Unlike the bed room version, no shop button is pressed here: the pop-up is created, given
    /// one frame, sent the purchase, and destroyed.
    /// </summary>
    private static void BuyToolsPack()
    {
        GameObject shop = Object.Instantiate(Resources.Load<GameObject>("ShopPopUp"));
        EngineHost.Step();
        PluginManager.Instance.DeliverPurchase(AppConfigs.Iapid_Tools);
        Object.Destroy(shop);
        EngineHost.Step();
    }

    /// <summary>
    /// Starts a drag at the tool's own position, then waits for the tool to react, which callers
    /// allow 0.6 seconds for.
    /// </summary>
    private static void Begin(BaseTool tool, float wait)
    {
        ExecuteEvents.Execute(tool.gameObject, Pointer(tool.transform.position), ExecuteEvents.beginDragHandler);
        EngineHost.Run(wait);
    }

    /// <summary>
    /// Sends one drag event per frame, so every point in the path is handled in its own frame.
    /// </summary>
    private static void Move(BaseTool tool, IEnumerable<Vector3> path)
    {
        foreach (Vector3 p in path)
        {
            ExecuteEvents.Execute(tool.gameObject, Pointer(p), ExecuteEvents.dragHandler);
            EngineHost.Step();
        }
    }

    private bool Ticked(BaseTool tool)
    {
        return m_level.publicBtnListController.checkList.Find(tool.toolName + "/tick").gameObject.activeSelf;
    }

    /// <summary>
    /// The audio sources on AudioManager. Tests read their playing clips and their m_playLog.
    /// </summary>
    private static AudioSource[] Sources()
    {
        return AudioManager.Instance.GetComponents<AudioSource>();
    }

    /// <summary>
    /// Colours are compared through Color.ToString, which rounds each channel to three decimals.
    /// Tiny float differences from blending therefore do not fail the check.
    /// </summary>
    private static void Same(Color want, Color got)
    {
        Assert.Equal(want.ToString(), got.ToString());
    }

    /// <summary>
    /// Alternates between the point and 0.3 to its right. For example, times 3 gives at, at + (0.3,
    /// 0), at.
    /// </summary>
    private static IEnumerable<Vector3> Rubs(Vector3 at, int times)
    {
        return Enumerable.Range(0, times).Select(i => at + new Vector3(0.3f * (i % 2), 0));
    }

    /// <summary>
    /// Two rubs on each patch, matching the broom's rubCount of 2.
    /// </summary>
    private void Sweep()
    {
        Begin(m_level.broomTool, 0.6f);
        Move(m_level.broomTool, Rubs(m_dust[0].position, 2).Concat(Rubs(m_dust[1].position, 2)));
        Drag(m_level.broomTool.gameObject);
    }

    /// <summary>
    /// Twenty rubs over the box strike the match. The match test shows that nineteen are not
    /// enough. The path then passes over each candle before the drag ends.
    /// </summary>
    private void LightCandles()
    {
        Begin(m_level.matchTool, 0.6f);
        Move(m_level.matchTool, Rubs(m_level.matchTool.matchBox.transform.position, 20));
        Move(m_level.matchTool, m_candles.Select(c => c.position));
        Drag(m_level.matchTool.gameObject);
        EngineHost.Run(1f);
    }

    private static Color MixJuice(JuiceView view)
    {
        // Every juice targets the same jar, so the first juice's container gives the drop point.
        Vector3 jar = view.juices[0].collidersContainer.position;
        foreach (JuiceView.PromptElement wanted in view.prompt)
        {
            // Drops juices in prompt order and waits 2 seconds after each drop.
            Drag(view.juices[wanted.index].gameObject, jar);
            EngineHost.Run(2f);
        }
        EngineHost.Run(1f);
        Drag(view.spoon.gameObject, jar);
        EngineHost.Run(5f);
        // Returns the colour of the last prompted juice. Tests expect the bottle, the cup and
        // OnSuccess to show this colour.
        return view.juices[view.prompt[2].index].juice.color;
    }

    private static void Choose(TablewareView view, int set)
    {
        Click(view.chooseBtns[set].gameObject);
        // Waits 4 seconds after the choice before pieces are placed.
        EngineHost.Run(4f);
    }

    private static void PlaceAll(TablewareView view)
    {
        for (int i = 0; i < 8; i++)
        {
            Drag(view.pieces[i].gameObject, view.pieceShadows[i].transform.position);
            // The counter must read i + 1 of 8 right after each drag, so every drop has to
            // register within Drag itself.
            Assert.Equal(i + 1 + " / 8", view.compress.text);
        }
    }

    [Fact]
    public void TheLevelRunsFromTheBookThroughEveryTaskAndTheStoryToTheMap()
    {
        // The tools pack is bought before the level starts, so every flower sample can be used.
        BuyToolsPack();
        StartLevel();
        EngineHost.Run(1f);
        Assert.True(m_level.book.activeSelf);
        Assert.Contains(Sources(), s => s.isPlaying && s.clip.name == "RestaurantAmbience");
        EngineHost.Run(12f);
        Assert.False(m_level.book.activeSelf);

        // Before the broom, the other tools do not move.
        Drag(m_level.flowerTool.gameObject, m_level.flower.transform.position);
        Assert.Equal(0, m_level.secondTools.transform.childCount);
        Sweep();
        EngineHost.Run(1f);
        Assert.True(Ticked(m_level.broomTool));
        LightCandles();
        Assert.True(Ticked(m_level.matchTool));

        // After the broom and the match, the flower bar appears. Picking sample 2 and confirming
        // ticks the flower two seconds later and removes the bar.
        Drag(m_level.flowerTool.gameObject, m_level.flower.transform.position);
        EngineHost.Run(2.5f);
        Transform bar = m_level.secondTools.transform.GetChild(0);
        Click(bar.GetChild(2).gameObject);
        EngineHost.Run(1f);
        Press(bar.GetComponent<ToolsImageLoader>().selectBtn);
        Assert.False(Ticked(m_level.flowerTool));
        EngineHost.Run(2f);
        Assert.True(Ticked(m_level.flowerTool));
        Assert.Equal(0, m_level.secondTools.transform.childCount);

        Drag(m_level.tablewareTool.gameObject, m_level.tableware.transform.position);
        EngineHost.Run(1f);
        Choose(Object.FindObjectOfType<TablewareView>(), 0);
        PlaceAll(Object.FindObjectOfType<TablewareView>());
        EngineHost.Run(2.5f);
        Assert.True(Ticked(m_level.tablewareTool));

        // Clicking the empty bottle opens the juice pop-up. Once the mix is done, the cup and the
        // full bottle take the mixed colour, and the empty bottle shows again.
        Click(m_level.emptyBottleTool.gameObject);
        EngineHost.Run(1.5f);
        Color juice = MixJuice(Object.FindObjectOfType<JuiceView>());
        Assert.True(m_level.juiceCup.activeSelf);
        Same(juice, m_level.fullBottleJuice.color);
        Drag(m_level.fullBottleTool.gameObject, m_level.cupJuice.transform.position);
        EngineHost.Run(3f);
        Same(juice, m_level.cupJuice.color);
        Assert.True(m_level.emptyBottleTool.gameObject.activeSelf);
        Assert.True(Ticked(m_level.emptyBottleTool));
        // The table set before the juice stays shown.
        Assert.Equal(1f, m_level.tableware.color.a, 2);
        // Five plays of the clip named pencil by this point, the same number as the tasks ticked.
        Assert.Equal(5, Sources().Sum(a => a.m_playLog.Count(c => c.name == "pencil")));

        // The story starts once the tasks are done and stops the ambience. Skip freezes girl1's
        // time scale, the map loads within 10 seconds, and level 2 is recorded as ToCompleteId.
        EngineHost.Run(3f);
        Assert.True(m_level.storyAnimation.gameObject.activeSelf);
        Assert.DoesNotContain(Sources(), s => s.isPlaying && s.clip.name == "RestaurantAmbience");
        Press(m_level.btnSkip);
        Assert.Equal(0f, m_level.storyAnimation.girl1.state.TimeScale);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == UIController.MapScene, 10f));
        Assert.Equal(2, GameData.Instance.ToCompleteId);
    }

    private static T Pop<T>(string path) where T : PopView
    {
        GameObject view = Object.Instantiate(Resources.Load<GameObject>(path));
        // Passing false for worldPositionStays keeps the prefab's local layout under the canvas.
        // The view is then shown at the origin and given one second to open.
        view.transform.SetParent(GameObject.Find("Level/CanvasUI").transform, false);
        view.GetComponent<T>().show(Vector3.zero);
        EngineHost.Run(1f);
        return view.GetComponent<T>();
    }

    [Fact]
    public void JuiceTakesTheThreeAskedJuicesRefusesAnotherAndIsSpoonedIntoTheBottle()
    {
        BuyToolsPack();
        JuiceView view = Pop<JuiceView>("PopView/JuiceView");
        Color? result = null;
        view.OnSuccess += c => result = c;
        // Picks the first juice that no prompt slot refers to. Dropping it must send it home and
        // leave every prompt bottle ungreyed.
        JuiceViewJuice wrong = view.juices.First(j => view.prompt.All(p => view.juices[p.index] != j));
        Vector3 home = wrong.transform.position;
        Drag(wrong.gameObject, wrong.collidersContainer.position);
        EngineHost.Run(1f);
        Assert.Equal(home, wrong.transform.position);
        Assert.DoesNotContain(view.prompt, p => p.bottle.color == Color.gray);

        Color last = MixJuice(view);
        // After the mix, every prompt bottle is grey, OnSuccess gets the last juice's colour, and
        // the view is hidden.
        Assert.All(view.prompt, p => Assert.Equal(Color.gray, p.bottle.color));
        Same(last, result.Value);
        Assert.False(view.gameObject.activeSelf);
    }

    [Fact]
    public void SweepingBringsThePanInAndEachSweptDustGoesIntoItUntilNoneIsLeft()
    {
        StartLevel();
        EngineHost.Run(13f);
        DiningRoomDust dust = m_level.dust;
        // Before the broom is used, the pan sits off to the right, past x 5.12. Starting the drag
        // brings the pan to its target.
        Assert.True(dust.dustpan.position.x > 5.12f);
        Begin(m_level.broomTool, 0.6f);
        Assert.Equal(dust.dustpanTar.position, dust.dustpan.position);
        // Patch 0 gets two rubs and patch 1 gets one. Only patch 0 goes into the pan, at half
        // scale, while patch 1 stays under the dust and the broom is not yet ticked.
        Move(m_level.broomTool, Rubs(m_dust[0].position, 2).Concat(Rubs(m_dust[1].position, 1)));
        Drag(m_level.broomTool.gameObject);
        EngineHost.Run(1f);
        Assert.Equal(dust.dustpan, m_dust[0].parent);
        Assert.Equal(Vector3.one * 0.5f, m_dust[0].localScale);
        Assert.Equal(dust.transform, m_dust[1].parent);
        Assert.True(dust.dustpan.position.x > 5.12f);
        Assert.False(Ticked(m_level.broomTool));
        Assert.False(m_level.tablewareTool.canUse);

        // A full sweep moves patch 1 into the pan. It ticks the broom, disables its drag, unlocks
        // the other four tools and sends the pan away again.
        Sweep();
        EngineHost.Run(1f);
        Assert.Equal(dust.dustpan, m_dust[1].parent);
        Assert.True(Ticked(m_level.broomTool));
        Assert.False(m_level.broomTool.drag.enabled);
        Assert.True(m_level.flowerTool.canUse && m_level.matchTool.canUse && m_level.emptyBottleTool.canUse && m_level.tablewareTool.canUse);
        Assert.True(dust.dustpan.position.x > 5.12f);
    }

    [Fact]
    public void TheMatchLightsOnTheBoxThenLightsEachCandleAndGoesHomeWhenAllBurn()
    {
        StartLevel();
        EngineHost.Run(13f);
        Sweep();
        EngineHost.Run(1f);
        DiningRoomMatch match = m_level.matchTool;
        Vector3 box = new Vector3(0, 2);
        ParticleSystem fire = match.drag.triggerPos.GetChild(0).GetComponent<ParticleSystem>();
        ParticleSystem[] flames = m_candles.Select(c => c.GetComponentInChildren<ParticleSystem>()).ToArray();
        Begin(match, 0.6f);
        Assert.Equal(box, match.matchBox.transform.position);
        // Nineteen rubs then a candle: nothing lights. One more rub strikes the match, showing the
        // fire and the fireMatch sprite, and the candle then lights.
        Move(match, Rubs(box, 19).Append(m_candles[0].position));
        Assert.False(fire.isPlaying);
        Assert.False(flames[0].isPlaying);
        Move(match, Rubs(box, 1).Append(m_candles[0].position));
        Assert.True(fire.isPlaying);
        Assert.Same(match.fireMatch, match.tool_default_Image.sprite);
        Assert.True(flames[0].isPlaying);

        // Let go before the last candle: the next stroke must strike the match again.
        Drag(match.gameObject);
        EngineHost.Run(1f);
        Assert.False(fire.isPlaying);
        Begin(match, 0.6f);
        Move(match, new[] { m_candles[1].position });
        Assert.False(flames[1].isPlaying);
        // Since letting go put the fire out, candle 1 only lights after another twenty rubs. The
        // second candle ticks the match, and releasing the match disables its drag, hides the fire
        // and sends the box away.
        Move(match, Rubs(box, 20).Append(m_candles[1].position));
        Assert.True(flames[1].isPlaying);
        Assert.True(Ticked(match));
        Drag(match.gameObject);
        EngineHost.Run(1f);
        Assert.False(match.drag.enabled);
        Assert.False(fire.gameObject.activeSelf);
        Assert.True(match.matchBox.transform.position.x > 5.12f);
    }

    [Fact]
    public void TablewarePiecesFitOnlyTheirOwnOutlineAndTheEighthSetsTheChosenTable()
    {
        BuyToolsPack();
        TablewareView view = Pop<TablewareView>("PopView/TablewareView");
        int chosen = -1;
        view.OnSuccess += i => chosen = i;
        // Choosing set 1 hides the chooser. A piece dropped on the wrong outline stays active and
        // goes back to its own point.
        Choose(view, 1);
        Assert.False(view.chooseContainer.gameObject.activeSelf);
        Drag(view.pieces[0].gameObject, view.pieceShadows[1].transform.position);
        EngineHost.Run(0.5f);
        Assert.True(view.pieces[0].gameObject.activeSelf);
        Assert.Equal(view.piecePoints[0].position, view.pieces[0].transform.position);
        PlaceAll(view);
        // OnSuccess waits after the eighth piece: nothing is reported at once, and 1.5 seconds
        // later it reports set 1 and the view is hidden.
        Assert.Equal(-1, chosen);
        EngineHost.Run(1.5f);
        Assert.Equal(1, chosen);
        Assert.False(view.gameObject.activeSelf);
    }
}
