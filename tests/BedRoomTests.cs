/*
 * Tests the bed room level (level id 4) as a whole run and through each pop-up. The constructor
 * registers the prefabs that the level loads by path. It fills each view with only the children
 * and components that the assertions touch, and it writes empty PNG files for the art that bar
 * samples load. Build wires the scene by hand and aims each of the five tools at the collider of
 * one face part. The helpers then drive input: Open drags a tool and waits for its pop-up, Rub
 * sends raw drag events, Paint moves the mouse, and Ticked reads the check list.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BedRoomTests : GameTest
{
    /// <summary>
    /// These are the local positions of the face parts. Build puts each part's collider here, and
    /// the tests drag tools to these points. Hair is also the point that Rub wiggles around.
    /// </summary>
    static readonly Vector3 Hair = new Vector3(0, 2.5f), Eye = new Vector3(0.8f, 1), Lash = new Vector3(0.8f, 1.4f),
        Mouth = new Vector3(0, -0.5f), Cheek = new Vector3(0, 0.3f);

    /// <summary>
    /// Set by Build. The tests read the controller's tools, check list and second-tool holder
    /// through it.
    /// </summary>
    BedRoomController m_level;
    /// <summary>
    /// The patient built in Build. Tests check its animator trigger log, its containers and the
    /// sprites copied onto it.
    /// </summary>
    BedRoomNPC m_npc;

    /// <summary>
    /// xUnit makes a new instance for each test, so every test registers these prefabs and writes
    /// these files again before it runs.
    /// </summary>
    public BedRoomTests()
    {
        // The eye shadow view gets a 4 by 2 painter and a Diamonds holder, which the diamond test
        // finds by name. The second colour sample carries index -1, and after tapping it the test
        // expects more than three distinct painted colours. The diamond sample has an Image sprite
        // named diamond.
        Prefab<EyeStyleView>("PopView/EyeView", v =>
        {
            v.scrollBar = v.gameObject.AddComponent<ScrollRect>();
            v.eyeShadowPaint = Painter(v.eyeShadowContainer, 4, 2);
            Node("Diamonds", v.eyeShadowContainer);
            v.colliderContainer.gameObject.AddComponent<BoxCollider2D>();
            v.colorIcons.gameObject.AddComponent<ToggleGroup>();
            v.stickerIcons.gameObject.AddComponent<ToggleGroup>();
            Sample(v.colorIcons, 0).gameObject.AddComponent<Toggle>();
            Sample(v.colorIcons, -1);
            Sample(v.stickerIcons, 2);
            Sample(v.diamondIcons, 0, true);
        });
        // The lip view gets one draggable diamond under its own Diamonds holder. The lip test
        // checks that the copy on the patient has no SpriteDrag while this original keeps its
        // collider.
        Prefab<LipGlossView>("PopView/LipGlossView", v =>
        {
            v.lisptickPaint = Painter(v.mouthContainer, 2, 1);
            v.sticker.sprite = Picture("lipSticker");
            GameObject d = Node("diamond", Node("Diamonds", v.mouthContainer).transform);
            d.AddComponent<SpriteRenderer>();
            d.AddComponent<BoxCollider2D>();
            d.AddComponent<SpriteDrag>();
        });
        // The curler's only target is the painter's own collider, so dropping the curler on the
        // painter counts as a hit.
        Prefab<EyeLashView>("PopView/EyeLashView", v =>
        {
            v.eyeShadowPaint = Painter(v.eyeShadowContainer, 2, 1);
            v.tool = Node("curler", v.toolContainer).AddComponent<PermEyelashesTool>();
            v.tool.colliders = new[] { v.eyeShadowPaint.GetComponent<Collider2D>() };
        });
        // Both bars get two samples. Sample 1 is scaled to (1, 2, 1), and the first test checks
        // that this scale is unchanged after the sample is tapped.
        foreach (string bar in new[] { "SecondTool/BlusherTools", "SecondTool/EyeLashTools" })
        {
            Prefab<ToolsImageLoader>(bar, l =>
            {
                Sample(l.transform, 0);
                Sample(l.transform, 1).transform.localScale = new Vector3(1, 2, 1);
            });
        }
        // Tapped samples are checked by texture name against these paths relative to the streaming
        // assets folder. The folder is created first because File.WriteAllBytes fails when the
        // directory does not exist.
        foreach (string art in new[] { "Blusher_Face/blusher_face_1", "EyeLashes/eyelash_1", "EyeShadowBilibili/Sticker_2" })
        {
            string file = Path.Combine(Application.streamingAssetsPath, "Level4/Prop/" + art + ".png");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new byte[0]);
        }
    }

    /// <summary>
    /// Builds a 10 by 10 sprite on a new texture and names it, so assertions can match sprites by
    /// name.
    /// </summary>
    static Sprite Picture(string name)
    {
        Sprite s = Sprite.Create(new Texture2D(), new Rect(0, 0, 10, 10), Vector2.zero);
        s.name = name;
        return s;
    }

    /// <summary>
    /// Adds a child on the UI layer with a box collider of the given size, which bounds where
    /// strokes land. For example, the eye painter is 4 by 2, so its strokes at y 0, -0.5 and 0.7
    /// all fall inside it.
    /// </summary>
    static RenderTexturePainter Painter(Transform parent, float w, float h)
    {
        GameObject go = Node("paint", parent);
        go.layer = LayerMask.NameToLayer("UI");
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return go.AddComponent<RenderTexturePainter>();
    }

    /// <summary>
    /// Each sample is named after its index, so samples on one bar are told apart by both name and
    /// toolIndex.
    /// </summary>
    static CollisionClickTool Sample(Transform bar, int index, bool withImage = false)
    {
        GameObject go = Node("item" + index, bar);
        if (withImage)
        {
            go.AddComponent<Image>().sprite = Picture("diamond");
        }
        CollisionClickTool t = go.AddComponent<CollisionClickTool>();
        t.toolIndex = index;
        return t;
    }

    /// <summary>
    /// Moves the part to its position and gives it a box collider of the given size. The collider
    /// is returned so Tool can aim at it.
    /// </summary>
    static Collider2D Hit(Transform t, Vector3 at, float w, float h)
    {
        t.localPosition = at;
        BoxCollider2D box = t.gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        return box;
    }

    /// <summary>What the bed room scene holds: the patient, the tool plate, the check list, the bars.</summary>
    void Build()
    {
        Canvases();
        GameObject root = Node("BedRoom");
        // The root stays inactive until every field is assigned. Unity does not call Awake on
        // components of an inactive object, so the controller and its components only start once
        // they are fully wired.
        root.SetActive(false);
        GameObject npc = Node("npc", root.transform);
        m_npc = Fill<BedRoomNPC>(npc);
        m_npc.npcAni = npc.AddComponent<Animator>();
        m_npc.leftEyeShadowPaint = Node("p", m_npc.leftEyeShadowContainer).AddComponent<RenderTexturePainter>();
        m_npc.rightEyeShadowPaint = Node("p", m_npc.rightEyeShadowContainer).AddComponent<RenderTexturePainter>();
        m_npc.lisptickPaint = Node("p", m_npc.mouthContainer).AddComponent<RenderTexturePainter>();
        Collider2D hair = Hit(Node("hair", npc.transform).transform, Hair, 3, 1.5f);
        Collider2D eye = Hit(m_npc.rightEyeShadowContainer, Eye, 1, 0.4f);
        Collider2D lash = Hit(m_npc.eyeLash.transform, Lash, 1, 0.3f);
        Collider2D mouth = Hit(m_npc.mouthContainer, Mouth, 1, 0.4f);
        Collider2D cheek = Hit(m_npc.blusherContainer.transform, Cheek, 2.5f, 0.5f);
        // The patient slides in from the right with an offset of 10. The first test finds it at
        // (10, 0) one second in, and at the origin by 12.5 seconds.
        UIEffect slide = npc.AddComponent<UIEffect>();
        slide.effectTarget = npc.transform;
        slide.autoShow = false;
        slide.appearDirection = UIEffect.AppearDirection.Right;
        slide.appearOffset = 10;

        m_level = root.AddComponent<BedRoomController>();
        m_level.npc = m_npc;
        m_level.characterEffect = slide;
        // The plate and the second-tool holder share the position (-4, 0). Bar() reads the first
        // child of the holder.
        m_level.toolsPlate = Node("plate", root.transform, new Vector3(-4, 0)).AddComponent<ToolsPlate>();
        m_level.secondTools = Node("secondTools", root.transform, new Vector3(-4, 0)).AddComponent<SecondTools>();
        m_level.combParticle = Node("combParticle", root.transform).AddComponent<ParticleSystem>();
        m_level.publicBtnListController = Fill<PublicBtnListController>(Node("btns", root.transform));
        // Slots 0 to 4 stack the tools on the plate at local y 2, 1, 0, -1 and -2.
        m_level.combTool = Tool<HairRubTool>("comb", 0, hair);
        // One hundred rubs, the total that the first test spends before the comb is ticked.
        m_level.combTool.rubCount = 100;
        m_level.eyeShadowTool = Tool<CollisionEnterTool>("eyeShadow", 1, eye);
        m_level.lipStickTool = Tool<CollisionEnterTool>("lipstick", 2, mouth);
        m_level.blusherTool = Tool<CollisionEnterTool>("blusher", 3, cheek);
        m_level.eyelashTool = Tool<CollisionEnterTool>("eyelash", 4, lash);
        Fill<BedRoomController>(root);
        root.SetActive(true);
    }

    /// <summary>
    /// Creates a check-list entry named after the tool, with a hidden tick child. This means the
    /// name given here must be the same name later passed to Ticked. For example, slot 4 places the
    /// eyelash tool at local y 2 - 4 = -2.
    /// </summary>
    T Tool<T>(string name, int slot, Collider2D target) where T : BaseTool
    {
        T t = Node(name, m_level.toolsPlate.transform, new Vector3(0, 2 - slot)).AddComponent<T>();
        t.colliders = new[] { target };
        Node("tick", Node(name, m_level.publicBtnListController.checkList).transform).SetActive(false);
        return t;
    }

    /// <summary>
    /// Sets the save data so level 4 is current, builds, and runs 12.5 seconds. By that time the
    /// first test finds the intro book hidden and the patient in place.
    /// </summary>
    void Play()
    {
        GameData.Instance.setMaxAvailableId(5);
        GameData.Instance.CurrentLevelId = 4;
        Build();
        EngineHost.Run(12.5f);
    }

    /// <summary>
    /// Transform.Find returns null for a missing child, so a name with no entry throws here rather
    /// than returning false.
    /// </summary>
    bool Ticked(string tool)
    {
        return m_level.publicBtnListController.checkList.Find(tool).Find("tick").gameObject.activeSelf;
    }

    /// <summary>Drags the tool onto its target, waits for the pop-up and its opening.</summary>
    T Open<T>(BaseTool tool, Vector3 target, float shown = 0.6f) where T : PopView
    {
        // RunUntil gives the pop-up up to 5 seconds to appear. The view is then looked up again
        // after the opening wait, and the lip test passes 0 for that wait so it can paint during
        // the opening.
        Drag(tool.gameObject, target);
        Assert.True(EngineHost.RunUntil(() => m_level.uiCanvas.GetComponentInChildren<T>() != null, 5f));
        EngineHost.Run(shown);
        return m_level.uiCanvas.GetComponentInChildren<T>();
    }

    /// <summary>The player buys the tools pack in the shop; the store delivers it.</summary>
    static void BuyToolsPack()
    {
        // Shows the shop under TopCanvas and steps one frame so its buttons exist before the tools
        // button is pressed. The purchase is then delivered directly through the plugin manager.
        ShopController.ShowShop(GameObject.Find("TopCanvas").transform);
        EngineHost.Step();
        Press(GameObject.Find("TopCanvas").GetComponentInChildren<ShopController>().btnTools);
        PluginManager.Instance.DeliverPurchase(AppConfigs.Iapid_Tools);
    }

    /// <summary>
    /// Clicks the item, then waits 0.7 seconds for the tap to take effect.
    /// </summary>
    static void Tap(Component item)
    {
        Click(item.gameObject);
        EngineHost.Run(0.7f);
    }

    /// <summary>
    /// Each state is held for one frame: press, move, then release. This makes one straight stroke,
    /// with the world points converted through the main camera.
    /// </summary>
    static void Paint(Vector3 from, Vector3 to)
    {
        EngineHost.MousePosition = Camera.main.WorldToScreenPoint(from);
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step();
        EngineHost.MousePosition = Camera.main.WorldToScreenPoint(to);
        EngineHost.Step();
        EngineHost.SetMouseButton(0, false);
        EngineHost.Step();
    }

    /// <summary>
    /// Each frame moves the pointer between Hair and a point 0.2 to its right, for example i = 0
    /// gives Hair and i = 1 gives Hair + (0.2, 0). Consecutive moves therefore always differ. The
    /// drag ends on Hair, followed by a 0.5 second wait.
    /// </summary>
    static void Rub(Component tool, int moves)
    {
        ExecuteEvents.Execute(tool.gameObject, Pointer(tool.transform.position), ExecuteEvents.beginDragHandler);
        for (int i = 0; i < moves; i++)
        {
            ExecuteEvents.Execute(tool.gameObject, Pointer(Hair + Vector3.right * 0.2f * (i % 2)), ExecuteEvents.dragHandler);
            EngineHost.Step();
        }
        ExecuteEvents.Execute(tool.gameObject, Pointer(Hair), ExecuteEvents.endDragHandler);
        EngineHost.Run(0.5f);
    }

    /// <summary>
    /// Counts the ChangeHair triggers recorded by the patient's animator.
    /// </summary>
    int HairChanges()
    {
        return m_npc.npcAni.m_triggerLog.Count(t => t == "ChangeHair");
    }

    /// <summary>
    /// Returns null when no second-tool bar is shown, which tests use to check that a bar has gone.
    /// </summary>
    Transform Bar()
    {
        return m_level.secondTools.transform.childCount > 0 ? m_level.secondTools.transform.GetChild(0) : null;
    }

    /// <summary>
    /// Runs the whole level: the intro, the comb, the eye shadow and lip pop-ups closed at once,
    /// the blusher bar before and after the tools pack is bought, the lash pop-up reopened, and the
    /// move to the map.
    /// </summary>
    [Fact]
    public void TheBookTheCharacterAndTheFiveTasksEndTheLevelOnTheMap()
    {
        // Repeats Play's setup, but splits the 12.5 second run so the intro can be checked halfway
        // through.
        GameData.Instance.setMaxAvailableId(5);
        GameData.Instance.CurrentLevelId = 4;
        Build();
        EngineHost.Run(1f);
        Assert.True(m_level.book.activeSelf);
        Assert.Equal(new Vector3(10, 0), m_npc.transform.position);
        EngineHost.Run(11.5f);
        Assert.False(m_level.book.activeSelf);
        Assert.Equal(Vector3.zero, m_npc.transform.position);

        // Comb: every twentieth rub changes the hairstyle; the hundredth finishes it.
        Rub(m_level.combTool, 19);
        Assert.Equal(0, HairChanges());
        Rub(m_level.combTool, 1);
        Assert.Equal(1, HairChanges());
        Assert.True(m_level.combParticle.isPlaying);
        Assert.False(Ticked("comb"));
        Rub(m_level.combTool, 80);
        Assert.Equal(5, HairChanges());
        Assert.True(Ticked("comb"));

        // Closing the eye shadow and lip pop-ups straight away still ticks each tool. The lip
        // pop-up is closed by clicking its button's object instead of pressing it.
        Press(Open<EyeStyleView>(m_level.eyeShadowTool, Eye).btnClose);
        Assert.True(Ticked("eyeShadow"));
        Click(Open<LipGlossView>(m_level.lipStickTool, Mouth).btnClose.gameObject);
        Assert.True(Ticked("lipstick"));

        // Blusher: the stroke opens the bar; a locked sample does nothing until the tools pack is bought.
        Drag(m_level.blusherTool.gameObject, Cheek);
        EngineHost.Run(3f);
        ToolsImageLoader bar = Bar().GetComponent<ToolsImageLoader>();
        Assert.Equal("BlusherTools(Clone)", bar.name);
        Tap(bar.GetComponentsInChildren<CollisionClickTool>()[1]);
        Assert.Null(m_npc.blusherContainer.sprite);
        Assert.False(bar.selectBtn.activeSelf);
        BuyToolsPack();
        // The bar stays the same instance across the purchase, so the same sample 1 is tapped
        // again.
        Tap(bar.GetComponentsInChildren<CollisionClickTool>()[1]);
        Assert.Equal("Level4/Prop/Blusher_Face/blusher_face_1.png", m_npc.blusherContainer.sprite.texture.name);
        Assert.Equal(new Vector3(1, 2, 1), bar.GetComponentsInChildren<CollisionClickTool>()[1].transform.localScale);
        // The tick comes late: it is still off right after confirming, on after 1.1 seconds, and
        // the bar is gone one second later.
        Press(bar.selectBtn);
        Assert.False(Ticked("blusher"));
        EngineHost.Run(1.1f);
        Assert.True(Ticked("blusher"));
        EngineHost.Run(1f);
        Assert.Null(Bar());

        // Closed before curling, the pop-up opens again from the lash tool.
        Press(Open<EyeLashView>(m_level.eyelashTool, Lash).btnClose);
        EngineHost.Run(1f);
        // The second opening waits 1.6 seconds. The lash test finds the curler container shown
        // only by then.
        EyeLashView lashes = Open<EyeLashView>(m_level.eyelashTool, Lash, 1.6f);
        int unfinished = 0;
        // Counts the unfinished signal. Closing after curling must not raise it.
        lashes.EyeLashUnfinished += () => unfinished++;
        Drag(lashes.tool.gameObject, lashes.eyeShadowPaint.transform.position);
        // Closed while the curled lashes are on show: it closes at once, as finished.
        EngineHost.Run(1f);
        Press(lashes.btnClose);
        EngineHost.Run(1f);
        // Unity's overloaded equality treats a destroyed object as null, so this checks that the
        // pop-up was destroyed.
        Assert.True(lashes == null);
        Assert.Equal(0, unfinished);
        Tap(Bar().GetComponentsInChildren<CollisionClickTool>()[1]);
        Press(Bar().GetComponent<ToolsImageLoader>().selectBtn);
        Assert.Equal(new[] { true, true, true, true }, new[] { "comb", "eyeShadow", "lipstick", "blusher" }.Select(Ticked));
        Assert.False(Ticked("eyelash"));
        EngineHost.Run(1.1f);
        Assert.True(Ticked("eyelash"));
        // The map scene only loads after the eyelash tick, within 10 seconds, and level 4 is then
        // recorded as ToCompleteId.
        Assert.NotEqual(UIController.MapScene, SceneManager.GetActiveScene().name);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == UIController.MapScene, 10f));
        Assert.Equal(4, GameData.Instance.ToCompleteId);
    }

    /// <summary>
    /// Checks colour painting, sticker mode, the diamond cap and removal, reset, and what closing
    /// copies onto both eyes. The tools pack is bought first so every sample can be used.
    /// </summary>
    [Fact]
    public void EyeShadowPaintsWithColoursAndRainbowAddsAStickerAndAtMostTenDiamondsResetsAndCopiesOntoBothEyes()
    {
        Play();
        BuyToolsPack();
        EyeStyleView v = Open<EyeStyleView>(m_level.eyeShadowTool, Eye);
        // The lash collider stays off while the eye pop-up is open, and the close re-enables it.
        Assert.False(m_npc.eyeLash.GetComponent<Collider2D>().enabled);
        Tap(v.colorIcons.GetChild(0));
        Paint(new Vector3(-1, 0), new Vector3(1, 0));
        // The first colour sample paints its fixed colour somewhere in the painted pixels.
        Assert.Contains((Color)new Color32(0xff, 0x30, 0x2F, 0xff), v.eyeShadowPaint.pixels);
        Tap(v.colorIcons.GetChild(1));
        Paint(new Vector3(-1.5f, -0.5f), new Vector3(1.5f, -0.5f));
        Assert.True(v.eyeShadowPaint.pixels.Where(c => c.a > 0).Distinct().Count() > 3);

        // Only the colour bar paints.
        Press(v.btnStickerTool);
        // Clone keeps a snapshot, so the comparison is against the earlier pixels even if the
        // painter rewrites the same array.
        Color[] painted = (Color[])v.eyeShadowPaint.pixels.Clone();
        // This stroke lies inside the 2-unit-high painter, so unchanged pixels come from sticker
        // mode and not from missing the area.
        Paint(new Vector3(-1, 0.7f), new Vector3(1, 0.7f));
        Assert.Equal(painted, v.eyeShadowPaint.pixels);
        Tap(v.stickerIcons.GetChild(0));
        Assert.Equal("Level4/Prop/EyeShadowBilibili/Sticker_2.png", v.sticker.sprite.texture.name);

        Press(v.btnDiamondTool);
        Transform diamonds = v.eyeShadowContainer.Find("Diamonds");
        // Eleven taps leave ten diamonds, so the eleventh is refused.
        for (int i = 0; i < 11; i++)
        {
            Tap(v.diamondIcons.GetChild(0));
        }
        Assert.Equal(10, diamonds.childCount);
        // A diamond dropped off the eye at (3, 3) is gone after 0.6 seconds. One dropped on the
        // eye stays where it was dropped and becomes child 0.
        Drag(diamonds.GetChild(0).gameObject, new Vector3(3, 3));
        Drag(diamonds.GetChild(1).gameObject, new Vector3(1, -0.5f));
        EngineHost.Run(0.6f);
        Assert.Equal(9, diamonds.childCount);
        Assert.True(new Vector2(1, -0.5f) == (Vector2)diamonds.GetChild(0).position);

        Press(v.btnReset);
        Assert.All(v.eyeShadowPaint.pixels, c => Assert.Equal(Color.clear, c));
        Assert.Null(v.sticker.sprite);
        Assert.Equal(0, diamonds.childCount);

        // After the reset, a sticker and two diamonds are added again. Closing then copies them
        // onto each eye as two Prop-layer sprites without colliders, shares the sticker sprite,
        // and uses the painter's render texture as each shadow light's _MaskTex.
        Tap(v.stickerIcons.GetChild(0));
        Press(v.btnDiamondTool);
        Tap(v.diamondIcons.GetChild(0));
        Tap(v.diamondIcons.GetChild(0));
        Press(v.btnClose);
        Assert.True(Ticked("eyeShadow"));
        Assert.True(m_npc.eyeLash.GetComponent<Collider2D>().enabled);
        foreach (Transform eye in new[] { m_npc.leftEyeShadowContainer, m_npc.rightEyeShadowContainer })
        {
            SpriteRenderer[] copies = eye.GetComponentsInChildren<SpriteRenderer>();
            Assert.Equal(2, copies.Length);
            Assert.All(copies, sr => Assert.True(sr.sortingLayerName == "Prop" && sr.GetComponent<Collider2D>() == null));
        }
        Assert.Same(v.sticker.sprite, m_npc.leftEyeShadowSticker.sprite);
        Assert.Same(v.sticker.sprite, m_npc.rightEyeShadowSticker.sprite);
        Assert.Same(v.eyeShadowPaint.renderTexture, m_npc.leftEyeShadowLight.material.GetTexture("_MaskTex"));
        Assert.Same(v.eyeShadowPaint.renderTexture, m_npc.rightEyeShadowLight.material.GetTexture("_MaskTex"));
        EngineHost.Run(1f);
        Assert.Null(m_level.uiCanvas.GetComponentInChildren<EyeStyleView>());
    }

    /// <summary>
    /// Strokes made during the 0 second opening leave the lips clear. After 0.6 seconds they paint
    /// white. Closing copies the texture, the sticker and the diamonds onto the patient.
    /// </summary>
    [Fact]
    public void LipGlossPaintsOnlyOnceOpenAndItsCloseCopiesTheLipsOntoThePatient()
    {
        Play();
        LipGlossView v = Open<LipGlossView>(m_level.lipStickTool, Mouth, 0f);
        Paint(new Vector3(-0.5f, 0), new Vector3(0.5f, 0));
        Assert.All(v.lisptickPaint.pixels, c => Assert.Equal(Color.clear, c));
        EngineHost.Run(0.6f);
        Paint(new Vector3(-0.5f, 0), new Vector3(0.5f, 0));
        Assert.Contains(Color.white, v.lisptickPaint.pixels);
        // The mouth collider stays off while the pop-up is open and comes back on the close.
        Assert.False(m_npc.mouthContainer.GetComponent<Collider2D>().enabled);
        Assert.False(Ticked("lipstick"));

        Click(v.btnClose.gameObject);
        Assert.True(Ticked("lipstick"));
        Assert.True(m_npc.mouthContainer.GetComponent<Collider2D>().enabled);
        Assert.Same(v.lisptickPaint.renderTexture, m_npc.mouthLight.material.GetTexture("_MaskTex"));
        Assert.Same(v.lisptickPaint.renderTexture, m_npc.lisptickPaint.canvasMat.mainTexture);
        Assert.Equal("lipSticker", m_npc.sticker.sprite.name);
        // The copy of the holder is a clone named Diamonds(Clone). Its diamond is on the Prop
        // layer and has lost SpriteDrag, while the pop-up's own diamond keeps its collider.
        Transform copy = m_npc.mouthContainer.Find("Diamonds(Clone)");
        Assert.Equal("Prop", copy.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.Null(copy.GetChild(0).GetComponent<SpriteDrag>());
        Assert.NotNull(v.mouthContainer.Find("Diamonds").GetChild(0).GetComponent<Collider2D>());
        EngineHost.Run(1f);
        Assert.Null(m_level.uiCanvas.GetComponentInChildren<LipGlossView>());
    }

    /// <summary>
    /// The curler container is hidden 0.3 seconds in and shown 1.6 seconds in. After curling, the
    /// pop-up is still open at 1.5 seconds and destroyed by 3.5 seconds. The lash bar then appears
    /// and the tick waits for a chosen sample and the confirm button.
    /// </summary>
    [Fact]
    public void CurlingTheLashesClosesThePopUpAfterTwoSecondsThenTheChosenLashShowsAndConfirmFinishes()
    {
        Play();
        BuyToolsPack();
        EyeLashView v = Open<EyeLashView>(m_level.eyelashTool, Lash, 0.3f);
        Assert.False(v.toolContainer.gameObject.activeSelf);
        EngineHost.Run(1.3f);
        Assert.True(v.toolContainer.gameObject.activeSelf);

        Drag(v.tool.gameObject, v.eyeShadowPaint.transform.position);
        EngineHost.Run(1.5f);
        Assert.True(v.gameObject.activeSelf);
        Assert.Null(Bar());
        EngineHost.Run(2f);
        Assert.True(v == null);
        Assert.Equal("EyeLashTools(Clone)", Bar().name);
        // Only the default lash slot is shown before a lash is picked.
        Assert.True(m_npc.eyeLashSlot.activeSelf);
        Assert.False(m_npc.eyeLashSlot1.activeSelf || m_npc.eyeLashSlot2.activeSelf);
        Assert.True(m_npc.eyeLash.GetComponent<Collider2D>().enabled);
        Assert.False(Ticked("eyelash"));

        Tap(Bar().GetComponentsInChildren<CollisionClickTool>()[1]);
        Assert.Equal("Level4/Prop/EyeLashes/eyelash_1.png", m_npc.eyeLash.sprite.texture.name);
        Press(Bar().GetComponent<ToolsImageLoader>().selectBtn);
        EngineHost.Run(1.1f);
        Assert.True(Ticked("eyelash"));
    }
}
