/*
 * Builds level 1's ward scene and the plaster, flower and milkshake pop-up prefabs from the game's
 * own components, then drives them with simulated drags, clicks, mouse dabs and timed engine runs.
 * Each test checks ticks, played clips, animations and pixels. StartLevel must run first in every
 * test: it registers the pop-ups, wires the inactive level root, activates it and waits out the
 * story book. It also sets the shared fields c, checkList, wounds, leg and patient, which the task
 * helpers (CleanWound, XRay, TakePressure, Open, Blend) use while asserting each task's
 * intermediate states. The theory replays all five tasks in one order, with and without skipping
 * the closing talk; the facts look deeper into each pop-up.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Level 1, the ward: the scene and its three pop-ups built as they would hold the game's classes.
public class WardRoomTests : GameTest
{
    /// <summary>
    /// The level's controller, set by StartLevel; every helper reaches its tools, buttons and NPC
    /// through it.
    /// </summary>
    WardRoomController c;
    /// <summary>
    /// checkList holds one child per tool name, each with an inactive "tick" child that Ticked
    /// reads; wounds holds the three zones the swab rubs.
    /// </summary>
    Transform checkList, wounds;
    /// <summary>
    /// leg is the collider on the controller's hurtLeg, the target of the X-ray and the bandage;
    /// patient is the zone that the three enter tools are dragged onto.
    /// </summary>
    Collider2D leg, patient;

    // Replays level 1 (the save a first finish leaves: MaxAvailableId 2) and runs the book.
    void StartLevel()
    {
        GameData.Instance.setMaxAvailableId(2);
        GameData.Instance.CurrentLevelId = 1;
        // The pop-up prefabs must be registered before any tool can open one.
        RegisterPopUps();
        Node("TopCanvas");
        GameObject root = Node("Level");
        // The root stays inactive until every field is wired, so components see filled fields when
        // they wake.
        root.SetActive(false);
        Node("CanvasUI", root.transform);
        c = Fill<WardRoomController>(root);
        // The skip button starts hidden; the theory expects it to stay hidden until the talk after
        // the last task.
        c.btnSkip.SetActive(false);
        Transform scene = Node("scene", root.transform).transform;
        wounds = Node("wounds", scene).transform;
        for (int i = 0; i < 3; i++)
        {
            // Three 0.4 x 0.4 wounds at x = -1, 0 and 1, y = -1, each with a sprite whose alpha
            // CleanWound watches fade.
            Zone(Node("wound" + i, wounds, new Vector3(i - 1, -1, 0)), 0.4f).gameObject.AddComponent<SpriteRenderer>();
        }
        patient = Zone(Node("patient", scene, new Vector3(0, 1.5f, 0)), 1);
        // The leg zone sits on hurtLeg, moved to (2, -2).
        leg = Zone(c.hurtLeg.gameObject, 1);
        c.hurtLeg.localPosition = new Vector3(2, -2, 0);

        // The plate starts at x = -4; StartLevel expects it back there once the book closes.
        GameObject plate = Node("ToolsPlate", root.transform, new Vector3(-4, 0, 0));
        checkList = Node("checkList", root.transform).transform;
        var tools = new List<GameObject>();
        foreach (string name in new[] { "swab", "xray", "pressure", "flower", "milkshake" })
        {
            // Each tool gets its own slot, stacked 1.5 apart from y = 3 down to y = -3, plus a
            // checklist entry of the same name with a hidden tick. The list order fixes the
            // indexes used below: swab 0, xray 1, pressure 2, flower 3, milkshake 4.
            tools.Add(Node(name, Node("slot" + tools.Count, plate.transform, new Vector3(0, 3 - 1.5f * tools.Count, 0)).transform));
            Node("tick", Node(name, checkList).transform).SetActive(false);
        }
        c.toolsPlate = plate.AddComponent<ToolsPlate>();
        c.publicBtnListController = Fill<PublicBtnListController>(Node("buttons", root.transform));
        // The button list shares the level's checkList, so its ticks land where Ticked looks.
        c.publicBtnListController.checkList = checkList;
        WardRoomSwabTool swab = c.swabTool = tools[0].AddComponent<WardRoomSwabTool>();
        swab.rubParticle = tools[0].AddComponent<ParticleSystem>();
        swab.scene = scene;
        swab.collidersContainer = wounds;
        // With rubCount 3, CleanWound expects each wound's alpha to drop by a third per rub move
        // and to reach 0 after three.
        swab.rubCount = 3;
        WardRoomXRayTool xray = c.xrayTool = tools[1].AddComponent<WardRoomXRayTool>();
        xray.mask = tools[1].AddComponent<SpriteMask>();
        xray.xrayBack = tools[1].AddComponent<SpriteRenderer>();
        // The mask rect is 1 wide; XRay expects maskSize to reach width 1 while held and to fall
        // back to 0 after release.
        xray.maskUseRect = new Rect(-0.5f, -0.5f, 1, 1);
        xray.colliders = new[] { leg };
        // The pressure, flower and milkshake tools all answer to the patient zone.
        c.hematomanometerTool = Enter(tools[2], patient);
        c.flowerTool = Enter(tools[3], patient);
        c.milkshakeTool = Enter(tools[4], patient);
        // The bandage sits under c.plate, which Fill created as a child of the root; XRay expects
        // that plate at x = 0 before the bandage is dragged.
        c.plasterBandageTool = Node("bandage", c.plate).AddComponent<SpriteCollisionTriggerTool>();
        c.plasterBandageTool.colliders = new[] { leg };
        // The pump button gets its own collider through Button, so clicks on it register.
        c.hematomanometerBtn = Button(Node("pumpButton", c.hematomanometerContainer));
        c.hematomanometer = Spine(c.hematomanometerContainer);

        GameObject npcGo = Node("npc", root.transform);
        WardRoomNpc npc = c.npc = Fill<WardRoomNpc>(npcGo);
        npc.plasterPaint = npc.plasterContainer.gameObject.AddComponent<RenderTexturePainter>();
        npc.flowerPaint = npc.flowerContainer.gameObject.AddComponent<RenderTexturePainter>();
        npc.glass = Spine(npc.milkshakeContainer);
        // c.girl1 and npc.girl1InWard share one Animator, so triggers set through either show up
        // in one log.
        c.girl1 = npc.girl1InWard = npc.NpcInWard.AddComponent<Animator>();
        npc.hallScene = Node("hall", npcGo.transform).AddComponent<UIEffect>();
        // With autoShow off, the hall view stays hidden until the story shows it.
        npc.hallScene.autoShow = false;
        npc.girl2InWard = Spine(npc.NpcInWard.transform);
        npc.manInWard = Spine(npc.NpcInWard.transform);
        npc.girl2InHall = Spine(npc.hallScene);
        npc.manInHall = Spine(npc.hallScene);
        // Activation happens only now, with every field set.
        root.SetActive(true);

        // One second in, the story book is open and its clip has played once; 11.5 s later it has
        // closed.
        EngineHost.Run(1f);
        Assert.True(c.book.activeSelf);
        Assert.Equal(1, Played("Lv1/lv1story"));
        EngineHost.Run(11.5f);
        Assert.False(c.book.activeSelf);
        Assert.Equal(-4f, plate.transform.position.x, 3);
    }

    static SkeletonAnimation Spine(Component parent)
    {
        return Node("spine", parent.transform).AddComponent<SkeletonAnimation>();
    }

    /// <summary>
    /// A square box when h is 0 or less: Zone(go, 0.4f) is 0.4 x 0.4 on layer 0, while Zone(go, 2,
    /// 3, 5) is 2 x 3 on layer 5.
    /// </summary>
    static Collider2D Zone(GameObject go, float w, float h = 0, int layer = 0)
    {
        go.layer = layer;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h > 0 ? h : w);
        return box;
    }

    static CollisionEnterTool Enter(GameObject go, Collider2D target)
    {
        CollisionEnterTool tool = go.AddComponent<CollisionEnterTool>();
        tool.colliders = new[] { target };
        return tool;
    }

    /// <summary>
    /// A click tool with an image, whose only collider is its own 1 x 1 zone.
    /// </summary>
    static CollisionClickTool Button(GameObject go)
    {
        go.AddComponent<Image>();
        CollisionClickTool tool = go.AddComponent<CollisionClickTool>();
        tool.colliders = new[] { Zone(go, 1) };
        return tool;
    }

    // The icons of a pop-up bar: click tools named name+index, each with its icon sprite.
    static void Bar(RectTransform bar, string name, params int[] indexes)
    {
        foreach (int i in indexes)
        {
            // Icons are named name+index, so "pen" with index -1 gives "pen-1"; each icon loads
            // its sprite from Resources under "icons/".
            GameObject go = Node(name + i, bar);
            go.AddComponent<Image>().sprite = Resources.Load<Sprite>("icons/" + name + i);
            go.AddComponent<CollisionClickTool>().toolIndex = i;
        }
    }

    // A 2 x 3 paint canvas at the pop-up's centre, and there the decorations' target (UI layer).
    static RenderTexturePainter Canvas(PopView v, Transform container, Transform target)
    {
        // The ScrollRect added here is the one each prefab then takes as scrollBar.
        v.gameObject.AddComponent<ScrollRect>();
        target.SetParent(container, false);
        Zone(target.gameObject, 2, 3, 5);
        // The paint canvas is a 2 x 3 zone on layer 0 at the view's centre, matching the
        // decoration target's size.
        return Zone(Node("canvas", v.transform), 2, 3).gameObject.AddComponent<RenderTexturePainter>();
    }

    static void RegisterPopUps()
    {
        Prefab<PlasterView>("PopView/PlasterView", v =>
        {
            v.painter = Canvas(v, v.plasterContainer, v.colliderContainer);
            v.scrollBar = v.GetComponent<ScrollRect>();
            Node("Diamonds", v.plasterContainer);
            // Two pen icons: the cast test expects index 2 to paint a solid colour and index -1 to
            // paint something other than penColor.
            Bar(v.paintIcons, "pen", 2, -1);
            Bar(v.paddingIcons, "fill", 5);
            Bar(v.stickerIcons, "sticker", 0);
            Bar(v.diamondIcons, "gem", 0);
            // The three tool bars get toggle groups, and only the first pen icon gets a Toggle.
            foreach (RectTransform bar in new[] { v.paintIcons, v.paddingIcons, v.stickerIcons })
            {
                bar.gameObject.AddComponent<ToggleGroup>();
            }
            v.paintIcons.GetChild(0).gameObject.AddComponent<Toggle>();
        });
        Prefab<FlowerView>("PopView/FlowerView", v =>
        {
            v.painter = Canvas(v, v.flowerContainer, v.colliderContainer);
            v.scrollBar = v.GetComponent<ScrollRect>();
            Bar(v.paintIcons, "fpen", 7);
            Bar(v.mainFlowerIcons, "main", 1);
            Bar(v.minorFlowerIcon, "minor", 2);
            Bar(v.decorationIcons, "deco", 3);
        });
        Prefab<MilkShakeView>("PopView/MilkshakeView", v =>
        {
            Zone(v.fruitTargetPoint.gameObject, 1);
            // The fruit target at (2, 0) has a 1 x 1 zone; the milk target at (3, 0) gets its zone
            // through the milk box below.
            v.fruitTargetPoint.localPosition = new Vector3(2, 0, 0);
            v.milkTargetPoint.localPosition = new Vector3(3, 0, 0);
            v.fruits = new List<MilkShaderViewFruit>();
            for (int i = 0; i < 5; i++)
            {
                // Five fruits in a row at x = -3 to 1, y = -2, each holding the sprite
                // Fruits/fruit_i and aiming at the fruit target.
                v.fruits.Add(Node("fruit" + i, v.transform, new Vector3(i - 3, -2, 0)).AddComponent<MilkShaderViewFruit>());
                v.fruits[i].gameObject.AddComponent<Image>();
                v.fruits[i].tool_used_sprite = Resources.Load<Sprite>("Fruits/fruit_" + i);
                v.fruits[i].collidersContainer = v.fruitTargetPoint;
            }
            // Three prompt images; Blend finds each requested fruit by matching its sprite to a
            // prompt image's sprite.
            v.prompt = Enumerable.Range(0, 3).Select(i => new MilkShakeView.PromptElement { tag = Node("prompt" + i, v.transform).AddComponent<Image>() }).ToList();
            v.fruitParticles = v.fruits.Select(f => f.gameObject.AddComponent<ParticleSystem>()).ToArray();
            v.piecesInMachine = v.prompt.Select(p => p.tag.gameObject.AddComponent<SpriteRenderer>()).ToArray();
            // The milk box is an enter tool whose only collider is the zone on the milk target.
            v.milkBox = Enter(Node("milkBox", v.transform), Zone(v.milkTargetPoint.gameObject, 1));
            v.milk = v.milkBox.gameObject.AddComponent<Animator>();
            v.machineBtn = Button(Node("machineButton", v.transform, new Vector3(2, -2, 0)));
            v.machine = Node("machine", v.transform).AddComponent<Animator>();
            v.glass = Spine(v);
            v.milkParticle = Node("milk", v.transform).AddComponent<ParticleSystem>();
            v.milkshakeParticle = Node("shake", v.transform).AddComponent<ParticleSystem>();
        });
    }

    // A press on the tool and one drag move (and frame) to each point, held.
    static void Hold(Component tool, params Vector3[] points)
    {
        // Begins a drag with no frame of its own and no end, so the tool stays held until Release;
        // unlike Drag, each point is one jump.
        ExecuteEvents.Execute(tool.gameObject, Pointer(tool.transform.position), ExecuteEvents.beginDragHandler);
        Move(tool, points);
    }

    static void Move(Component tool, params Vector3[] points)
    {
        foreach (Vector3 p in points)
        {
            ExecuteEvents.Execute(tool.gameObject, Pointer(p), ExecuteEvents.dragHandler);
            EngineHost.Step();
        }
    }

    static void Release(Component tool)
    {
        ExecuteEvents.Execute(tool.gameObject, Pointer(tool.transform.position), ExecuteEvents.endDragHandler);
        EngineHost.Step();
    }

    // A locked item pressed once with a rewarded video ready: the video frees it.
    static void Unlock(Component tool)
    {
        // The ad is primed before the click, so the locked item's video succeeds.
        PluginManager.Instance.RewardNextAd();
        Click(tool.gameObject);
        // A short run lets the reward land before the caller goes on.
        EngineHost.Run(0.1f);
    }

    // An icon of a pop-up bar tapped (freed first if locked); its pick lands once its bounce ends.
    static void Tap(Transform bar, int index, bool locked = true)
    {
        // The icon whose toolIndex matches; First throws if the bar holds none.
        CollisionClickTool icon = bar.GetComponentsInChildren<CollisionClickTool>().First(t => t.toolIndex == index);
        if (locked)
        {
            Unlock(icon);
        }
        Click(icon.gameObject);
        EngineHost.Run(0.7f);
    }

    static void Paint(Vector3 world)
    {
        // A single dab: one frame with button 0 down at that screen point, then one frame with it
        // up.
        EngineHost.MousePosition = Camera.main.WorldToScreenPoint(world);
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step();
        EngineHost.SetMouseButton(0, false);
        EngineHost.Step();
    }

    // A picture the pop-ups load from StreamingAssets.
    static void Art(string path)
    {
        string file = Path.Combine(Application.streamingAssetsPath, path);
        // The folder is created first, so WriteAllBytes can write a nested path.
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, new byte[] { 137, 80, 78, 71 });
    }

    bool Ticked(string tool)
    {
        // Find returns the tool's "tick" child; the tool counts as done while that child is
        // active.
        return checkList.Find(tool + "/tick").gameObject.activeSelf;
    }

    // How often the clip at that Resources path has been played.
    static int Played(string path)
    {
        // Only the last path segment is compared, so "Lv1/ouch" counts clips named "ouch" in every
        // AudioSource's play log, whatever their folder.
        string clip = path.Substring(path.LastIndexOf('/') + 1);
        return Object.FindObjectsOfType<AudioSource>().Sum(s => s.m_playLog.Count(a => a != null && a.name == clip));
    }

    static string Anim(SkeletonAnimation s)
    {
        // The name of track 0's current animation; this throws if the track is empty.
        return s.state.GetCurrent(0).Animation.name;
    }

    void CleanWound()
    {
        // A bare hold with no move; after 0.4 s the scene should be zoomed to 1.2.
        Hold(c.swabTool);
        EngineHost.Run(0.4f);
        Assert.Equal(1.2f, c.swabTool.scene.localScale.x, 3);
        for (int i = 0; i < 3; i++)
        {
            Transform wound = wounds.GetChild(i);
            Move(c.swabTool, wound.position);
            // One move onto a wound takes its alpha from 1 to 2/3; two more moves take it to 0.
            Assert.Equal(2f / 3, wound.GetComponent<SpriteRenderer>().color.a, 3);
            // "ouch" plays only once over all three wounds; i / 2 is integer division, so
            // "ItHurts" counts 0, 0, 1 and plays by the third wound.
            Assert.Equal(1, Played("Lv1/ouch"));
            Assert.Equal(i / 2, Played("Lv1/ItHurts"));
            Move(c.swabTool, wound.position, wound.position);
            Assert.Equal(0f, wound.GetComponent<SpriteRenderer>().color.a, 3);
        }
        // The swab is ticked only on release, not when the last wound clears.
        Assert.False(Ticked("swab"));
        EngineHost.Run(0.5f);
        Release(c.swabTool);
        Assert.True(Ticked("swab"));
    }

    // The X-ray held over the leg (and used again if asked), then the bandage from the plate: one cast pop-up opens.
    PlasterView XRay(int uses = 1)
    {
        for (int i = 0; i < uses; i++)
        {
            // Each use holds the X-ray on the leg: after 1 s the mask is open, after 2.5 s more it
            // is let go and closes, then 1.2 s pass.
            Hold(c.xrayTool, leg.transform.position);
            EngineHost.Run(1f);
            Assert.Equal(1f, c.xrayTool.mask.maskSize.width, 3);
            EngineHost.Run(2.5f);
            Release(c.xrayTool);
            Assert.Equal(0f, c.xrayTool.mask.maskSize.width, 3);
            EngineHost.Run(1.2f);
        }
        // After the uses, the plate has come in to x = 0, so the bandage can be dragged from it.
        Assert.Equal(0f, c.plate.position.x, 3);
        Drag(c.plasterBandageTool.gameObject, leg.transform.position);
        EngineHost.Run(1.7f);
        Assert.False(Ticked("xray"));
        // The X-ray is not ticked while the cast pop-up is open; Single fails unless exactly one
        // PlasterView exists.
        return Assert.Single(Object.FindObjectsOfType<PlasterView>());
    }

    // Three pump presses, each a partial inflation; a press while the pump is busy is lost.
    void TakePressure()
    {
        Drag(c.hematomanometerTool.gameObject, patient.transform.position);
        // Four presses against the expected states animation1, animation1, animation1.5 and
        // animation2; with only three pump sounds counted below, one press does not inflate. A
        // press that shows animation1 is followed by 0.8 s, any other by 2 s.
        foreach (string step in new[] { "animation1", "animation1", "animation1.5", "animation2" })
        {
            Click(c.hematomanometerBtn.gameObject);
            EngineHost.Run(0.5f);
            Assert.Equal(step, Anim(c.hematomanometer));
            Assert.False(Ticked("pressure"));
            EngineHost.Run(step == "animation1" ? 0.8f : 2f);
        }
        Assert.Equal(3, Played("Lv1/inflate_air_pump_6"));
        Assert.False(c.hematomanometerContainer.gameObject.activeSelf);
        Assert.True(Ticked("pressure"));
        EngineHost.Run(0.5f);
        // Half a second after the last press, the pressure tool can no longer be dragged.
        Assert.False(c.hematomanometerTool.drag.enabled);
    }

    T Open<T>(CollisionEnterTool tool) where T : PopView
    {
        // Dragging the tool onto the patient opens its pop-up; after 0.7 s the first view of type
        // T is returned, or null if none.
        Drag(tool.gameObject, patient.transform.position);
        EngineHost.Run(0.7f);
        return Object.FindObjectOfType<T>();
    }

    // The three requested fruits (those the prompt shows), the milk, the button; then the drink.
    void Blend(MilkShakeView v)
    {
        foreach (MilkShakeView.PromptElement p in v.prompt)
        {
            // First throws if no fruit holds the sprite a prompt shows.
            MilkShaderViewFruit fruit = v.fruits.First(f => f.tool_used_sprite == p.tag.sprite);
            Unlock(fruit);
            Drag(fruit.gameObject, v.fruitTargetPoint.position);
        }
        EngineHost.Run(4.5f);
        // After 4.5 s, the machine has logged three "AddFruit" triggers, one per fruit.
        Assert.Equal(3, v.machine.m_triggerLog.Count(t => t == "AddFruit"));
        Drag(v.milkBox.gameObject, v.milkTargetPoint.position);
        EngineHost.Run(4.5f);
        // The milk animator's log holds exactly one trigger, "Use".
        Assert.Equal(new[] { "Use" }, v.milk.m_triggerLog);
        Click(v.machineBtn.gameObject);
        EngineHost.Run(9.5f);
        Assert.Equal("jiashui", Anim(v.glass));
        Assert.Equal(1, Played("Lv1/Drink"));
        Assert.Equal("jianshui", Anim(c.npc.glass));
        Assert.False(Ticked("milkshake"));
        // The milkshake is ticked, and the view closed, only 4.5 s after the drink plays.
        EngineHost.Run(4.5f);
        Assert.True(Ticked("milkshake"));
        Assert.Null(Object.FindObjectOfType<MilkShakeView>());
    }

    /// <summary>
    /// With skip true the talk is cut short by the skip button; with false it plays out.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheWardPlaysThroughItsFiveTasksAndTheStoryToTheMap(bool skip)
    {
        StartLevel();
        CleanWound();
        TakePressure();
        // Closing the flower pop-up at once, unpainted, still ticks the flower.
        Press(Open<FlowerView>(c.flowerTool).btnClose);
        Assert.True(Ticked("flower"));
        Blend(Open<MilkShakeView>(c.milkshakeTool));
        // The X-ray runs twice before the bandage, and the cast pop-up is closed untouched.
        Press(XRay(2).btnClose);
        Assert.True(Ticked("xray"));
        // Five "pencil" clips have been counted over the run up to this point.
        Assert.Equal(5, Played("UI/pencil"));

        // The skip button is still hidden right after the last task; 6 s later it shows, with
        // "evelyn1" played and girl2 in "girl2_talk".
        Assert.False(c.btnSkip.activeSelf);
        EngineHost.Run(6f);
        Assert.True(c.btnSkip.activeSelf);
        Assert.Equal(1, Played("Lv1/evelyn1"));
        Assert.Equal("girl2_talk", Anim(c.npc.girl2InWard));
        if (skip)
        {
            Press(c.btnSkip);
            // Skipping sets girl2's timeScale to 0, and "jason1" never plays.
            Assert.Equal(0f, c.npc.girl2InWard.timeScale);
            Assert.Equal(0, Played("Lv1/jason1"));
        }
        else
        {
            // Left alone for 40 s, the talk plays "haley1", hides the ward NPCs and triggers
            // "Talk", but the map is not yet loaded.
            EngineHost.Run(40f);
            Assert.Equal(1, Played("Lv1/haley1"));
            Assert.False(c.npc.NpcInWard.activeSelf);
            Assert.Contains("Talk", c.npc.girl1InWard.m_triggerLog);
            Assert.NotEqual(UIController.MapScene, SceneManager.GetActiveScene().name);
        }
        // Either way, the map scene loads within 10 s and ToCompleteId is 1.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == UIController.MapScene, 10f));
        Assert.Equal(1, GameData.Instance.ToCompleteId);
    }

    [Fact]
    public void TheCastIsPaintedFilledStickeredAndJewelledResetAndPutOnTheLeg()
    {
        // The sticker file is written before the level starts, so the sticker tap finds it.
        Art("Level1/UI/PlasterView/Sticker/Sticker_0.png");
        StartLevel();
        PlasterView v = XRay();
        // Both points lie inside the 2 x 3 canvas: x = 0 and y = ±1, within its ±1.5 height.
        Vector3 a = new Vector3(0, 1, 0), b = new Vector3(0, -1, 0);
        Tap(v.paintIcons, 2);
        Paint(a);
        // Pen 2 leaves pixels of (51, 51, 51, 255).
        Assert.Contains(new Color32(51, 51, 51, 255), v.painter.pixels.Select(p => (Color32)p));
        Tap(v.paintIcons, -1);
        Paint(b);
        // Pen -1 leaves a pixel that is neither clear nor the painter's current penColor.
        Assert.Contains(v.painter.pixels, p => p != Color.clear && p != v.painter.penColor);

        // Each tool button switches to its own bar; fill 5 colours the plaster (196, 148, 199).
        Press(v.btnPaddingTool);
        Tap(v.paddingIcons, 5);
        Assert.Equal(new Color32(196, 148, 199, 255), (Color32)v.plaster.color);
        Press(v.btnStickerTool);
        Tap(v.stickerIcons, 0);
        Assert.NotNull(v.sticker.sprite);
        Press(v.btnDiamondTool);
        // The first tap frees the gem; the second, with no unlock, places another, for two gems in
        // all.
        Tap(v.diamondIcons, 0);
        Tap(v.diamondIcons, 0, false);
        Transform gems = v.plasterContainer.Find("Diamonds");
        Assert.Equal(2, gems.childCount);
        // A gem dropped at (0.5, 0.5) lands on the canvas zone and stays, while one dropped at x =
        // 4 is outside the 2 x 3 zone and is gone 0.6 s later.
        Drag(gems.GetChild(0).gameObject, new Vector3(0.5f, 0.5f, 0));
        Drag(gems.GetChild(1).gameObject, new Vector3(4, 0, 0));
        EngineHost.Run(0.6f);
        Assert.Equal(1, gems.childCount);

        // Reset, then one frame: every pixel is clear, the plaster is white, the sticker is gone
        // and no gems are left.
        Press(v.btnReset);
        EngineHost.Step();
        Assert.All(v.painter.pixels, p => Assert.Equal(Color.clear, p));
        Assert.Equal(Color.white, v.plaster.color);
        Assert.Null(v.sticker.sprite);
        Assert.Equal(0, gems.childCount);

        Press(v.btnPaddingTool);
        // Items already freed before the reset are tapped again with no unlock.
        Tap(v.paddingIcons, 5, false);
        Press(v.btnDiamondTool);
        Tap(v.diamondIcons, 0, false);
        // One second after closing, the NPC's cast shows the same colour and one gem, and uses the
        // painter's render texture as "_MaskTex".
        Press(v.btnClose);
        EngineHost.Run(1f);
        WardRoomNpc npc = c.npc;
        Assert.True(npc.plasterContainer.gameObject.activeSelf);
        Assert.Equal(new Color32(196, 148, 199, 255), (Color32)npc.plaster.color);
        Assert.Equal(1, npc.plasterDimaondContainer.GetChild(0).childCount);
        Assert.Same(v.painter.renderTexture, npc.plasterLightMask.material.GetTexture("_MaskTex"));
        Assert.Contains("StandBy", c.girl1.m_triggerLog);
        Assert.True(Ticked("xray"));
        Assert.Null(Object.FindObjectOfType<PlasterView>());
    }

    [Fact]
    public void TheFlowerIsPaintedAndDressedThenGivenToThePatient()
    {
        foreach (string art in new[] { "MainFlower/MainFlower_1", "MinorFlower/MinorFlower_2", "Decoration/Decoration_3" })
        {
            // The three decoration files are written before the level starts, so the icon taps
            // find them.
            Art("Level1/UI/FlowerView/" + art + ".png");
        }
        StartLevel();
        FlowerView v = Open<FlowerView>(c.flowerTool);
        Tap(v.paintIcons, 7);
        Paint(Vector3.zero);
        // fpen 7 dabbed at the centre leaves pixels of (255, 177, 116, 255).
        Assert.Contains(new Color32(255, 177, 116, 255), v.painter.pixels.Select(p => (Color32)p));
        Press(v.btnMainFlower);
        Tap(v.mainFlowerIcons, 1);
        // Once the main-flower tool is picked, a dab leaves the canvas unchanged, as the compare
        // with this copy shows.
        Color[] painted = (Color[])v.painter.pixels.Clone();
        Paint(Vector3.up);
        Assert.Equal(painted, v.painter.pixels);
        Press(v.btnMinorFlower);
        Tap(v.minorFlowerIcon, 2);
        Press(v.btnDecrationTool);
        Tap(v.decorationIcons, 3);
        Assert.DoesNotContain(null, new[] { v.mainFlower.sprite, v.minorFlower.sprite, v.decoration.sprite });
        Assert.False(Ticked("flower"));

        // One frame after closing, the flower is ticked and the NPC holds the same three sprites.
        Press(v.btnClose);
        EngineHost.Step();
        Assert.True(Ticked("flower"));
        Assert.True(c.npc.flowerContainer.gameObject.activeSelf);
        Assert.Equal(new[] { v.mainFlower.sprite, v.minorFlower.sprite, v.decoration.sprite },
            new[] { c.npc.mainFlower.sprite, c.npc.minorFlower.sprite, c.npc.decoration.sprite });
    }

    [Fact]
    public void TheMilkshakeTakesOnlyTheRequestedFruitsThenMilkThenTheButton()
    {
        StartLevel();
        MilkShakeView v = Open<MilkShakeView>(c.milkshakeTool);
        // The wrong fruit is the first whose sprite no prompt shows.
        MilkShaderViewFruit wrong = v.fruits.First(f => !v.prompt.Any(p => p.tag.sprite == f.tool_used_sprite));
        Vector3 home = wrong.transform.position;
        Unlock(wrong);
        Drag(wrong.gameObject, v.fruitTargetPoint.position);
        // After 4 s, the "Lv2/lv1-17" clip has played once, the machine has no trigger, and the
        // fruit is back home.
        EngineHost.Run(4f);
        Assert.Equal(1, Played("Lv2/lv1-17"));
        Assert.Empty(v.machine.m_triggerLog);
        Assert.Equal(home, wrong.transform.position);
        // Pressing the machine button before any fruit or milk triggers nothing.
        Click(v.machineBtn.gameObject);
        EngineHost.Run(1f);
        Assert.Empty(v.machine.m_triggerLog);
        // The normal blend still succeeds after both refusals.
        Blend(v);
    }
}
