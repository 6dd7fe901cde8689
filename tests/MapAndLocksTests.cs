/*
 * Tests cover the map and level progress, the overlay on a locked level with its mini shop and
 * rewarded ad, tool locks and replay. The constructor registers builders for the map and
 * MovieTheater scenes and a TablewareView prefab. The builders store m_map, m_levels and m_cinema
 * for tests to read after a load, and count cinema builds. EnterMap loads a source scene, then
 * moves to the map without ads, so the map sees where the player came from. Level 5 opens
 * MovieTheater, so EnterCinemaFromMap is used after EnterMap.
 */
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Issue 6: the map and level progress, the locked-level overlay with the mini shop, the locked
/// tool and replay.
/// </summary>
public class MapAndLocksTests : GameTest
{
    /// <summary>
    /// Set anew by BuildMap on each map load.
    /// </summary>
    MapUIController m_map;
    /// <summary>
    /// Five level buttons; index i holds levelId i + 1.
    /// </summary>
    LevelInfo[] m_levels;
    MovieTheaterController m_cinema;
    /// <summary>
    /// Counts MovieTheater builds, so replay tests can wait for a reload: 2 after the first replay,
    /// 3 after the second.
    /// </summary>
    int m_cinemaBuilds;

    public MapAndLocksTests()
    {
        // Registered in the constructor, so every load of these scenes in any test runs the
        // builders.
        EngineHost.RegisterScene(UIController.MapScene, BuildMap);
        EngineHost.RegisterScene("MovieTheater", BuildCinema);
        // The prefab gets a plate collider and two choose buttons, toolIndex 0 and 1, whose
        // colliders are that plate.
        Prefab<TablewareView>("PopView/TablewareView", v =>
        {
            GameObject plate = Node("plate", v.transform);
            plate.AddComponent<BoxCollider2D>();
            v.chooseBtns = new List<CollisionClickTool>();
            v.pieces = new List<FixPiece>();
            v.piecePoints = new List<RectTransform>();
            v.pieceShadows = new List<Image>();
            for (int i = 0; i < 2; i++)
            {
                GameObject b = Node("choose" + i, v.chooseContainer);
                b.AddComponent<Image>();
                CollisionClickTool t = b.AddComponent<CollisionClickTool>();
                t.toolIndex = i;
                t.colliders = new Collider2D[] { plate.GetComponent<BoxCollider2D>() };
                v.chooseBtns.Add(t);
            }
        });
    }

    void BuildMap()
    {
        Canvases();
        GameObject root = Node("Map");
        root.SetActive(false);
        root.AddComponent<MapManager>();
        m_map = Fill<MapUIController>(root);
        m_map.publicBtnListController = Fill<PublicBtnListController>(Node("publicBtnList", root.transform));
        // Each button gets its lock sprite and its own unlock sprite; ShowsLocked compares against
        // the lock sprite.
        m_levels = new LevelInfo[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject b = Node("level" + (i + 1), m_map.levelBtns);
            b.AddComponent<Image>();
            m_levels[i] = b.AddComponent<LevelInfo>();
            m_levels[i].levelId = i + 1;
            m_levels[i].lockSprite = Resources.Load<Sprite>("Map/lock");
            m_levels[i].unlockSprite = Resources.Load<Sprite>("Map/level" + (i + 1));
        }
        // The cat sits at world (3, 2, 0), the point the animation test turns into a screen click.
        GameObject cat = Node("cat", root.transform, new Vector3(3, 2, 0));
        cat.AddComponent<BoxCollider2D>();
        cat.AddComponent<SkeletonAnimation>();
        cat.AddComponent<MapAnimation>();
        root.SetActive(true);
    }

    void BuildCinema()
    {
        m_cinemaBuilds++;
        Canvases();
        GameObject root = Node("MovieTheater");
        root.SetActive(false);
        m_cinema = Fill<MovieTheaterController>(root);
        m_cinema.publicBtnListController = Fill<PublicBtnListController>(Node("publicBtnList", root.transform));
        // The book starts hidden, and the locked-level tests use it to show that the level went
        // on.
        m_cinema.book.SetActive(false);
        m_cinema.toolsPlate = Node("toolsPlate", root.transform).AddComponent<ToolsPlate>();
        Transform slot = Node("slot", m_cinema.toolsPlate.transform).transform;
        m_cinema.popcornTool = Node("popcorn", slot).AddComponent<CollisionEnterTool>();
        m_cinema.drinkTool = Node("drink", slot).AddComponent<CollisionEnterTool>();
        m_cinema.glassesTool = Node("glasses", slot).AddComponent<CollisionEnterTool>();
        m_cinema.hornTool = Node("horn", slot).AddComponent<CollisionEnterTool>();
        m_cinema.heartTool = Node("heart", slot).AddComponent<CollisionEnterTool>();
        // The replay collider at (-4, -3, 0) is the point the replay test clicks.
        GameObject replay = Node("replay", root.transform, new Vector3(-4, -3, 0));
        replay.AddComponent<BoxCollider2D>();
        replay.AddComponent<Replay>().uiController = m_cinema;
        m_cinema.replayController = Node("btnReplay", root.transform).AddComponent<ReplayController>();
        root.SetActive(true);
    }

    static string Active
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    /// <summary>
    /// On timeout the message names the scene that is active instead.
    /// </summary>
    static void GoTo(string scene, float seconds = 10f)
    {
        Assert.True(EngineHost.RunUntil(() => Active == scene, seconds), "no " + scene + ", at " + Active);
    }

    static bool Played(string path)
    {
        // Unlike the name match in HomeAndShopTests, this compares the clip object loaded from
        // Resources.
        AudioClip clip = Resources.Load<AudioClip>(path);
        return AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.m_playLog.Contains(clip));
    }

    /// <summary>
    /// Object is UnityEngine.Object here, since System is not imported.
    /// </summary>
    static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    void EnterMap(string from)
    {
        // The source scene runs for one step before the move. From StoryPage no ads are requested;
        // from DiningRoom they are.
        SceneManager.LoadSceneAsync(from);
        EngineHost.Step();
        MySceneManager.Instance.replaceSceneNoAds(UIController.MapScene);
        GoTo(UIController.MapScene);
        EngineHost.Run(0.1f);
    }

    void EnterCinemaFromMap()
    {
        Press(m_levels[4].gameObject);
        GoTo("MovieTheater");
        EngineHost.Run(1.5f);
    }

    /// <summary>
    /// Level ids start at 1, so level 3 is m_levels[2].
    /// </summary>
    bool ShowsLocked(int levelId)
    {
        LevelInfo level = m_levels[levelId - 1];
        return level.GetComponent<Image>().sprite == level.lockSprite;
    }

    [Fact]
    public void MapFromTheStoryPageIgnoresALockedLevelAndOpensAnOpenOne()
    {
        // With level 2 the highest open, levels 1 and 2 show open and level 3 shows its lock.
        GameData.Instance.setMaxAvailableId(2);
        EnterMap("StoryPage");
        Assert.Equal("comb1.0_map", ModuleManager.Instance.CurrentModule);
        Assert.False(ModuleManager.Instance.AdsRequested);
        Assert.False(ShowsLocked(1));
        Assert.False(ShowsLocked(2));
        Assert.True(ShowsLocked(3));

        // The locked level is ignored: five seconds later the map is still active and the current
        // level is still 1.
        Press(m_levels[2].gameObject);
        EngineHost.Run(5f);
        Assert.Equal(UIController.MapScene, Active);
        Assert.Equal(1, GameData.Instance.CurrentLevelId);

        Press(m_levels[1].gameObject);
        Assert.Equal(2, GameData.Instance.CurrentLevelId);
        Assert.True(Played("LvMap/lv2"));
        // LevelScenes[1] is the scene of level 2.
        GoTo(MySceneManager.LevelScenes[1]);
    }

    [Fact]
    public void FinishingTheHighestLevelUnlocksAndPulsesTheNextWithoutRatingBelowLevelThree()
    {
        // Level 1 was finished twice before, then level 2 ends (its delayLevelDone writes ToCompleteId).
        GameData.Instance.setMaxAvailableId(2);
        GameData.Instance.completeLevel(1, 1);
        GameData.Instance.completeLevel(1, 1);
        GameData.Instance.CurrentLevelId = 2;
        GameData.Instance.ToCompleteId = 2;
        EnterMap("DiningRoom");
        Assert.True(ModuleManager.Instance.AdsRequested);
        // The pending completion is cleared and counted: two before plus this one makes 3. No
        // rating prompt appears.
        Assert.Equal(0, GameData.Instance.ToCompleteId);
        Assert.Equal(3, GameData.Instance.LevelCompleteTimes);
        Assert.True(Find<RateUS>() == null);
        Assert.True(ShowsLocked(3));

        // The press on open level 1 does not leave the map. Five seconds later level 3 is open
        // with the wand sound, and level 4 is still locked.
        Press(m_levels[0].gameObject);
        EngineHost.Run(5f);
        Assert.Equal(UIController.MapScene, Active);
        Assert.Equal(3, GameData.Instance.MaxAvailableId);
        Assert.False(ShowsLocked(3));
        Assert.True(ShowsLocked(4));
        Assert.True(Played("UI/MagicWand"));
        // The scale of level 3 differs after one step, so the new level is pulsing.
        Vector3 scale = m_levels[2].transform.localScale;
        EngineHost.Step();
        Assert.NotEqual(scale, m_levels[2].transform.localScale);

        // A replayed lower level is marked complete but unlocks nothing more.
        GameData.Instance.CurrentLevelId = 1;
        GameData.Instance.ToCompleteId = 1;
        EnterMap("WardRoom");
        EngineHost.Run(2f);
        // The count rises to 4, but the highest open level stays 3.
        Assert.Equal(4, GameData.Instance.LevelCompleteTimes);
        Assert.Equal(3, GameData.Instance.MaxAvailableId);
        Assert.True(ShowsLocked(4));
    }

    [Fact]
    public void EveryThirdCompletionPastLevelTwoAsksForARatingBeforeTheUnlock()
    {
        // Levels 1 and 2 done, then level 3 ends: the third completion, on level 3.
        GameData.Instance.setMaxAvailableId(3);
        GameData.Instance.completeLevel(1, 1);
        GameData.Instance.completeLevel(2, 1);
        GameData.Instance.CurrentLevelId = 3;
        GameData.Instance.ToCompleteId = 3;
        EnterMap("BathRoom");
        RateUS rate = Find<RateUS>();
        Assert.NotNull(rate);
        // While the prompt is open the unlock waits: after two seconds the highest id is still 3.
        EngineHost.Run(2f);
        Assert.Equal(3, GameData.Instance.MaxAvailableId);

        // OK asks the store for one rating, and 1.5 seconds later level 4 is unlocked.
        Press(rate.btnOk);
        Assert.Equal(1, PluginManager.Instance.internalSDk.RateUsCount);
        EngineHost.Run(1.5f);
        Assert.Equal(4, GameData.Instance.MaxAvailableId);
        Assert.False(ShowsLocked(4));
    }

    [Fact]
    public void QuitAsksAndGoesHomeOnlyOnYes()
    {
        EnterMap("HomePage");
        Press(m_map.publicBtnListController.btnQuit);
        // No keeps the map for five seconds; Yes then loads the home page.
        Press(Find<ConfirmPopUpController>().btnNo);
        EngineHost.Run(5f);
        Assert.Equal(UIController.MapScene, Active);

        Press(m_map.publicBtnListController.btnQuit);
        Press(Find<ConfirmPopUpController>().btnYes);
        GoTo("HomePage");
    }

    [Fact]
    public void StoryButtonOpensTheStoryPage()
    {
        EnterMap("HomePage");
        Press(m_map.storyBtn);
        GoTo("StoryPage");
    }

    [Fact]
    public void LevelsPackBoughtInTheHomeShopOpensEveryLevelOnTheMap()
    {
        GameData.Instance.setMaxAvailableId(3);
        HomeUIController home = null;
        // The home scene comes from HomeAndShopTests.BuildHome, and home is captured when the
        // scene loads.
        EngineHost.RegisterScene("HomePage", () => home = HomeAndShopTests.BuildHome());
        EngineHost.RegisterScene("StoryPage", () =>
        {
            GameObject root = Node("StoryPage");
            root.SetActive(false);
            // A single page, so one Next press leaves the story for the map.
            Fill<StoryPageController>(root).pages = new[] { Node("page1", root.transform) };
            root.SetActive(true);
        });
        SceneManager.LoadSceneAsync("HomePage");
        EngineHost.Run(3f);
        Press(home.btnShop);
        EngineHost.Run(1f);
        ShopController shop = Find<ShopController>();
        Press(shop.btnLevels);
        // Delivery comes after the press, as from the store. Closing the shop returns to the home
        // buttons.
        PluginManager.Instance.DeliverPurchase(AppConfigs.Iapid_Levels);
        Press(shop.btnClose);
        EngineHost.Run(1f);

        Press(home.btnPlay);
        GoTo("StoryPage");
        EngineHost.Run(0.5f);
        Press(Find<StoryPageController>().btnNext);
        GoTo(UIController.MapScene);
        EngineHost.Run(1f);
        // Only 3 levels were open, yet the pack shows levels 4 and 5 open.
        Assert.False(ShowsLocked(4));
        Assert.False(ShowsLocked(5));

        EnterCinemaFromMap();
        // With the pack, level 5 has no overlay and its book shows.
        Assert.True(SceneLockedController.Instance == null);
        Assert.True(m_cinema.book.activeSelf);
    }

    [Fact]
    public void TappingAMapAnimationPlaysItsClickOnceThenLoopsTheDefault()
    {
        EnterMap("HomePage");
        Spine.AnimationState state = GameObject.Find("Map/cat").GetComponent<SkeletonAnimation>().state;
        Assert.Equal("default", state.GetCurrent(0).Animation.name);
        Vector3 at = Camera.main.WorldToScreenPoint(new Vector3(3, 2, 0));

        // The click on the cat starts "click" on track 0, without looping.
        EngineHost.ClickCollider(at);
        Spine.TrackEntry click = state.GetCurrent(0);
        Assert.Equal("click", click.Animation.name);
        Assert.False(click.Loop);
        EngineHost.Step();
        // A second click one step later keeps the same track entry, so the click is not restarted.
        EngineHost.ClickCollider(at);
        Assert.Same(click, state.GetCurrent(0));

        // After 1.1 seconds the looping default is back.
        EngineHost.Run(1.1f);
        Assert.Equal("default", state.GetCurrent(0).Animation.name);
        Assert.True(state.GetCurrent(0).Loop);
    }

    [Fact]
    public void LockedLevelShowsTheOverlayAndOnlyADeliveredRewardLetsTheLevelGoOn()
    {
        // Level 5 is open by progress, yet it still shows the overlay without a pack or reward.
        GameData.Instance.setMaxAvailableId(5);
        EnterMap("HomePage");
        EnterCinemaFromMap();
        SceneLockedController overlay = SceneLockedController.Instance;
        Assert.NotNull(overlay);
        // The overlay sits under Level/CanvasUI and shows the levels image of the mini shop, with
        // the book held back.
        Assert.Same(GameObject.Find("Level/CanvasUI").transform, overlay.transform.parent);
        MiniShopController shop = Find<MiniShopController>();
        Assert.True(shop.imgLevels.activeSelf);
        Assert.False(m_cinema.book.activeSelf);

        // With no reward set up, Get Free saves nothing and keeps both the overlay and the shop.
        Press(shop.btnGetFree);
        EngineHost.Run(1f);
        Assert.NotNull(SceneLockedController.Instance);
        Assert.False(PlayerPrefs.HasKey("MovieTheater"));
        Assert.True(shop != null);

        // An ad that is ready but fails to show gives nothing and lets the player try again.
        PluginManager.Instance.FailNextAd();
        Press(shop.btnGetFree);
        EngineHost.Run(1f);
        Assert.True(RewardAds.instance == null);
        Assert.NotNull(SceneLockedController.Instance);
        Assert.False(PlayerPrefs.HasKey("MovieTheater"));

        // Only a delivered reward saves the MovieTheater key and removes the overlay and shop, so
        // the story starts.
        PluginManager.Instance.RewardNextAd();
        Press(shop.btnGetFree);
        EngineHost.Run(1f);
        Assert.True(PlayerPrefs.HasKey("MovieTheater"));
        Assert.True(SceneLockedController.Instance == null);
        Assert.True(shop == null);
        Assert.True(m_cinema.book.activeSelf);
        Assert.True(Played("Lv5/lv5story"));
        // The tool plate begins at x = -300 and is at 0, within three decimals, ten seconds later,
        // when the book has closed.
        Assert.Equal(-300f, m_cinema.toolsPlate.transform.localPosition.x);

        EngineHost.Run(10f);
        Assert.False(m_cinema.book.activeSelf);
        Assert.Equal(0f, m_cinema.toolsPlate.transform.localPosition.x, 3);
    }

    [Fact]
    public void LockedLevelOverlayGoesBackToTheMapAndAFullPackLiftsIt()
    {
        GameData.Instance.setMaxAvailableId(5);
        EnterMap("HomePage");
        EnterCinemaFromMap();
        SceneLockedController overlay = SceneLockedController.Instance;
        // The overlay built here has no map button, so one is added and wired to OnClickMap.
        Button map = Node("btnMap", overlay.transform).AddComponent<Button>();
        map.onClick.AddListener(overlay.OnClickMap);
        Click(map.gameObject);
        GoTo(UIController.MapScene);

        EngineHost.Run(0.5f);
        EnterCinemaFromMap();
        Assert.NotNull(SceneLockedController.Instance);
        // Delivering the full pack after the press removes the overlay, and the book shows.
        Press(Find<MiniShopController>().btnFull);
        PluginManager.Instance.DeliverPurchase(AppConfigs.Iapid_Full);
        EngineHost.Run(1f);
        Assert.True(UnlockManager.instance.isFullUnlocked);
        Assert.True(SceneLockedController.Instance == null);
        Assert.True(m_cinema.book.activeSelf);
    }

    [Fact]
    public void ReplayOnTheColliderOrTheButtonRestartsTheLevelWhichStaysOpenForADay()
    {
        GameData.Instance.setMaxAvailableId(5);
        EnterMap("HomePage");
        EnterCinemaFromMap();
        PluginManager.Instance.RewardNextAd();
        Press(Find<MiniShopController>().btnGetFree);
        EngineHost.Run(1f);

        // Clicking the replay collider rebuilds MovieTheater, and the reloaded level opens with no
        // overlay.
        EngineHost.ClickCollider(Camera.main.WorldToScreenPoint(new Vector3(-4, -3, 0)));
        Assert.True(EngineHost.RunUntil(() => m_cinemaBuilds == 2, 10f));
        EngineHost.Run(1.5f);
        Assert.Equal("MovieTheater", Active);
        Assert.True(SceneLockedController.Instance == null);
        Assert.True(m_cinema.book.activeSelf);

        // The replay button hides itself at once and rebuilds the scene a third time.
        Press(m_cinema.replayController.gameObject);
        Assert.False(m_cinema.replayController.gameObject.activeSelf);
        Assert.True(EngineHost.RunUntil(() => m_cinemaBuilds == 3, 10f));
    }

    [Fact]
    public void LockedToolIsRefusedUntilADeliveredRewardOrTheToolsPack()
    {
        Canvases();
        // Built from the prefab set up in the constructor, so both choose buttons target the
        // plate.
        TablewareView view = Object.Instantiate(Resources.Load<GameObject>("PopView/TablewareView")).GetComponent<TablewareView>();
        view.show(Vector3.zero);
        EngineHost.Run(1f);
        CollisionClickTool first = view.chooseBtns[0];
        CollisionClickTool second = view.chooseBtns[1];
        // Each locked choose button carries a Lock(Clone) child.
        Assert.NotNull(first.transform.Find("Lock(Clone)"));

        // With no reward set up, the click keeps the lock and the choices stay open.
        Click(first.gameObject);
        EngineHost.Run(1.5f);
        Assert.True(view.chooseContainer.gameObject.activeSelf);
        Assert.True(first.transform.Find("Lock(Clone)") != null);

        // A delivered reward removes the lock from the first tool only, saving 1 under its lockId.
        PluginManager.Instance.RewardNextAd();
        Click(first.gameObject);
        EngineHost.Run(1.5f);
        Assert.True(first.transform.Find("Lock(Clone)") == null);
        Assert.Equal(1, PlayerPrefs.GetInt(first.lockId));
        Assert.True(view.chooseContainer.gameObject.activeSelf);
        Assert.True(second.transform.Find("Lock(Clone)") != null);

        // The tools pack bought in the shop unlocks the second tool. The click then goes through
        // and closes the choices.
        ShopController.ShowShop(GameObject.Find("TopCanvas").transform);
        EngineHost.Step();
        Press(Find<ShopController>().btnTools);
        PluginManager.Instance.DeliverPurchase(AppConfigs.Iapid_Tools);
        Click(second.gameObject);
        EngineHost.Run(1.5f);
        Assert.True(second.transform.Find("Lock(Clone)") == null);
        Assert.False(view.chooseContainer.gameObject.activeSelf);
    }
}
