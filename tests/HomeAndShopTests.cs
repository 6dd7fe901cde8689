/*
 * Tests play the home page, story page, shop and rate-us prompt by pressing buttons and running
 * the engine host, then check the scene change, PlayerPrefs keys, alerts in PluginManager's
 * internalSDk list and clips logged by AudioManager's sources. BuildHome builds the home scene
 * from components, and MapAndLocksTests reuses it as well. Dialogs, Played and Shown find what a
 * press opened. Most tests run about three seconds before pressing, so the home intro has finished
 * and its buttons respond. Store replies are set before the press they affect, through
 * PluginManager calls such as FailNextRequest, DeliverPurchase and SetNetwork.
 */
using System;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The home page, the story page, the shop and the rate-us prompt, as a player meets them.
/// </summary>
public class HomeAndShopTests : GameTest
{
    /// <summary>
    /// No setup of its own; each test builds the scene it needs.
    /// </summary>
    public HomeAndShopTests()
    {
    }

    /// <summary>What the home scene holds, with the buttons named as HomeUIController switches on.</summary>
    internal static HomeUIController BuildHome()
    {
        // Canvases comes first because Shown and the shop tests look up the TopCanvas object.
        Canvases();
        Node("HomePageManager").AddComponent<HomePageManager>();
        GameObject root = Node("HomeUI");
        // The root stays inactive while Fill sets fields, so in Unity the controller's Awake and
        // OnEnable do not run before the animation and the button names are in place.
        root.SetActive(false);
        HomeUIController home = Fill<HomeUIController>(root);
        home.animation = Node("animation", root.transform).AddComponent<SkeletonAnimation>();
        home.btnPlay.name = "btn_play";
        home.btnShop.name = "btn_shop";
        home.btnRateUs.name = "btn_rateus";
        home.btnPrivacy.name = "btn_privacy";
        home.btnReset.name = "btn_reset";
        // Activating the root now runs the controller's start-up with every field and name set.
        root.SetActive(true);
        return home;
    }

    /// <summary>
    /// Returns only active popups, so Single() asserts that exactly one confirm dialog is open, and
    /// Empty asserts that a closed one is gone.
    /// </summary>
    static ConfirmPopUpController[] Dialogs()
    {
        return UnityEngine.Object.FindObjectsOfType<ConfirmPopUpController>();
    }

    static bool Played(string path)
    {
        // For "UI/pop_up_close" this is "pop_up_close". A path with no slash gives LastIndexOf -1,
        // so the substring starts at 0 and keeps the whole path.
        string clip = path.Substring(path.LastIndexOf('/') + 1);
        // A match on any AudioSource of the AudioManager counts, and clips are compared by name
        // only.
        return AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.m_playLog.Any(c => c.name == clip));
    }

    static T Shown<T>() where T : Component
    {
        // Finds the first T under TopCanvas, or null when none is open, which the rate-us tests
        // rely on after a close.
        return GameObject.Find("TopCanvas").GetComponentInChildren<T>();
    }

    [Fact]
    public void HomePageEntersItsModulePlaysTheIntroThenPlayOpensTheStoryPage()
    {
        HomeUIController home = BuildHome();
        // After half a second the intro is still playing: the home module is entered with ads
        // requested, Play is hidden, and Privacy opens nothing.
        EngineHost.Run(0.5f);
        Assert.Equal("comb1.0_home", ModuleManager.Instance.CurrentModule);
        Assert.True(ModuleManager.Instance.AdsRequested);
        Assert.False(home.btnPlay.activeSelf);
        Press(home.btnPrivacy);
        Assert.Null(EngineHost.LastOpenedUrl);

        // By three seconds in all, Play is shown and track 0 has moved on to the "daiji"
        // animation.
        EngineHost.Run(2.5f);
        Assert.True(home.btnPlay.activeSelf);
        Assert.Equal("daiji", home.animation.state.GetCurrent(0).Animation.name);

        // The same Privacy press that was ignored during the intro now opens a URL.
        Press(home.btnPrivacy);
        Assert.Equal("http://www.jaldavel.example/privacy-policy/", EngineHost.LastOpenedUrl);
        Press(home.btnPlay);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "StoryPage", 10f));
    }

    [Fact]
    public void ResetAsksFirstAndOnlyYesClearsTheLevels()
    {
        // Starts from a fresh save with levels 1 to 3 complete and level 4 the highest available.
        GameData.Instance.initGameData();
        for (int i = 1; i <= 3; i++)
        {
            GameData.Instance.completeLevel(i, 1);
        }
        GameData.Instance.setMaxAvailableId(4);
        HomeUIController home = BuildHome();
        EngineHost.Run(3f);

        Press(home.btnReset);
        // No leaves both the highest available id and the completion keys as they were.
        Press(Dialogs().Single().btnNo);
        Assert.Equal(4, GameData.Instance.MaxAvailableId);
        Assert.Equal(1, PlayerPrefs.GetInt("GameData_LevelComplete_2"));

        Press(home.btnReset);
        // Yes sets the highest available id back to 1 and zeroes completion keys 1 to 5, including
        // keys 4 and 5, which were never set.
        Press(Dialogs().Single().btnYes);
        Assert.Equal(1, GameData.Instance.MaxAvailableId);
        for (int i = 1; i <= 5; i++)
        {
            Assert.Equal(0, PlayerPrefs.GetInt("GameData_LevelComplete_" + i));
        }
    }

    [Fact]
    public void BackKeyAsksToQuitOnceAndQuitsOnlyOnYes()
    {
        BuildHome();
        EngineHost.Run(1f);

        // Escape is pressed twice with a step after each, yet Single shows that only one quit
        // dialog opens.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Assert.Equal("Are you sure you want to quit this game?", Dialogs().Single().message.text);
        Press(Dialogs().Single().btnNo);
        Assert.False(EngineHost.QuitRequested);
        // No quits nothing and removes the dialog, so a later Escape can open a new one.
        Assert.Empty(Dialogs());

        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Press(Dialogs().Single().btnYes);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void StoryPageTellsItsPagesAndTheLastOneOpensTheMapAsArrivalFromTheStory()
    {
        StoryPageController story = null;
        // The builder runs only when the scene loads, so story is null until then and is set by
        // the closure.
        EngineHost.RegisterScene("StoryPage", () =>
        {
            GameObject root = Node("StoryPage");
            root.SetActive(false);
            story = Fill<StoryPageController>(root);
            // Four pages, so three Next presses reach the last page and the fourth leaves the
            // scene.
            story.pages = Enumerable.Range(1, 4).Select(i => Node("page" + i, root.transform)).ToArray();
            root.SetActive(true);
        });
        EngineHost.RegisterScene(UIController.MapScene, () => Node("MapManager").AddComponent<MapManager>());
        SceneManager.LoadSceneAsync("StoryPage");
        EngineHost.Run(0.1f);
        // Only the first page shows at the start, with its sound.
        Assert.True(story.pages[0].activeSelf && !story.pages[1].activeSelf);
        Assert.True(Played(SoundConfig.Sound_Previously));

        for (int i = 0; i < 3; i++)
        {
            Press(story.btnNext);
        }
        Assert.True(story.pages[3].activeSelf && !story.pages[2].activeSelf);
        Assert.True(Played(SoundConfig.Sound_Story3));
        Assert.Equal("StoryPage", SceneManager.GetActiveScene().name);

        // Next on the last page loads the map. That map enters its module without an ads request,
        // unlike the home page.
        Press(story.btnNext);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == UIController.MapScene, 10f));
        EngineHost.Run(0.5f);
        Assert.Equal("comb1.0_map", ModuleManager.Instance.CurrentModule);
        Assert.False(ModuleManager.Instance.AdsRequested);
    }

    [Fact]
    public void ShopSendsEachBuyToTheStoreWhichAnswersUnpaidRestoreFindsNothingCloseCloses()
    {
        HomeUIController home = BuildHome();
        EngineHost.Run(3f);
        Press(home.btnShop);
        EngineHost.Run(1f);
        ShopController shop = Shown<ShopController>();

        // Each buy shows the block layer until the store answers. 2.5 seconds later the layer is
        // gone and nothing has been paid.
        foreach (GameObject buy in new[] { shop.btnFull, shop.btnTools, shop.btnLevels, shop.btnAds })
        {
            Press(buy);
            Assert.NotNull(GameObject.Find("TopCanvas/BlockLayer"));
            EngineHost.Run(2.5f);
            Assert.Null(GameObject.Find("TopCanvas/BlockLayer"));
        }
        Press(shop.btnRestore);
        EngineHost.Run(0.5f);
        // loadData runs before the flags are read, so the check covers what it loads as well as
        // what is in memory.
        UnlockManager.instance.loadData();
        Assert.False(UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isToolsUnlocked
            || UnlockManager.instance.isLevelsUnlocked || UnlockManager.instance.isAdsUnlocked);
        Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
        // The same list is read again after the failing presses below, so the count at the end
        // includes their alerts.
        var alerts = PluginManager.Instance.internalSDk.Alerts;
        Assert.Empty(alerts);

        // A cancelled or failed purchase and a failed restore are each told to the player.
        PluginManager.Instance.FailNextRequest(true);
        Press(shop.btnLevels);
        PluginManager.Instance.FailNextRequest(false);
        Press(shop.btnTools);
        PluginManager.Instance.FailNextRequest(false);
        Press(shop.btnRestore);
        Assert.Equal(3, alerts.Count);
        Assert.StartsWith("Your purchase was canceled.", alerts[0]);
        Assert.Equal("Purchase failed.", alerts[1]);
        Assert.StartsWith("We have detected a problem restoring your purchases.", alerts[2]);
        EngineHost.Run(2.5f);

        Press(shop.btnClose);
        EngineHost.Run(0.5f);
        // Unity's overloaded == is true for a destroyed object, while Assert.Null would still see
        // the live C# reference.
        Assert.True(shop == null);
        Assert.True(Played("UI/pop_up_close"));
    }

    [Fact]
    public void ShopAnswersAPackAlreadyOwnedAndIgnoresTapsWhileAnAdIsOnScreen()
    {
        Canvases();
        // Only the levels pack is owned when the shop opens.
        UnlockManager.instance.isLevelsUnlocked = true;
        ShopController.ShowShop(GameObject.Find("TopCanvas").transform);
        EngineHost.Run(1f);
        ShopController shop = Shown<ShopController>();
        var alerts = PluginManager.Instance.internalSDk.Alerts;

        // While a RewardAds object exists, the first tap gives no alert. Afterwards
        // RewardAds.instance is null, so the next tap is handled.
        Node("RewardAds").AddComponent<RewardAds>();
        Press(shop.btnLevels);
        Assert.Empty(alerts);
        Assert.Null(RewardAds.instance);

        Press(shop.btnLevels);
        Assert.Equal("You have already purchased this package!", alerts.Single());
        // Full is not yet owned while only levels is, so it goes to the store: no new alert, and
        // the block layer shows.
        Press(shop.btnFull);
        Assert.Single(alerts);
        Assert.NotNull(GameObject.Find("TopCanvas/BlockLayer"));

        // Once tools and ads are owned as well, full counts as owned and gets the same alert.
        UnlockManager.instance.isToolsUnlocked = true;
        UnlockManager.instance.isAdsUnlocked = true;
        Press(shop.btnFull);
        Assert.Equal(2, alerts.Count);
    }

    [Fact]
    public void ADeliveredPurchaseUnlocksExactlyThatPackSavesItAndSendsItsEvent()
    {
        Canvases();
        ShopController.ShowShop(GameObject.Find("TopCanvas").transform);
        EngineHost.Run(1f);
        ShopController shop = Shown<ShopController>();
        int levelsEvents = 0, fullEvents = 0;
        // Counters record how many times each unlock event reaches a listener.
        Action onLevels = () => levelsEvents++;
        Action onFull = () => fullEvents++;
        Messenger.AddListener("event_unlock_levels", onLevels);
        Messenger.AddListener("event_unlock_full", onFull);
        // The finally block removes both listeners even when an assertion throws.
        try
        {
            // The levels pack is delivered with no press first, and only its key is saved as 1.
            // The other three keys sum to 0.
            PluginManager.Instance.DeliverPurchase(AppConfigs.Iapid_Levels);
            EngineHost.Run(0.5f);
            Assert.Equal(1, PlayerPrefs.GetInt(AppConfigs.Iapid_Levels));
            Assert.Equal(0, PlayerPrefs.GetInt(AppConfigs.Iapid_Full) + PlayerPrefs.GetInt(AppConfigs.Iapid_Tools) + PlayerPrefs.GetInt(AppConfigs.Iapid_Ads));
            Assert.Equal(1, levelsEvents);
            Assert.Equal(0, fullEvents);
            Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
            Assert.Equal("Thank you for your purchase.", PluginManager.Instance.internalSDk.Alerts.Single());
            // After a pack other than full, the shop stays open.
            Assert.True(shop != null);

            // The full pack also removes ads, and the shop closes itself after it.
            PluginManager.Instance.DeliverPurchase(AppConfigs.Iapid_Full);
            EngineHost.Run(0.5f);
            Assert.Equal(1, PlayerPrefs.GetInt(AppConfigs.Iapid_Full));
            Assert.Equal(1, fullEvents);
            Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
            Assert.True(shop == null);
        }
        finally
        {
            Messenger.RemoveListener("event_unlock_levels", onLevels);
            Messenger.RemoveListener("event_unlock_full", onFull);
        }
    }

    [Fact]
    public void RestoreInTheShopBringsBackAPackWhoseSaveWasLost()
    {
        Canvases();
        ShopController.ShowShop(GameObject.Find("TopCanvas").transform);
        EngineHost.Run(1f);
        ShopController shop = Shown<ShopController>();
        Press(shop.btnLevels);
        PluginManager.Instance.DeliverPurchase(AppConfigs.Iapid_Levels);
        // Only the in-memory flag is cleared; the saved key stays 1, as after a lost save.
        UnlockManager.instance.isLevelsUnlocked = false;

        // Restore sets the levels flag again and leaves full locked.
        Press(shop.btnRestore);
        Assert.True(UnlockManager.instance.isLevelsUnlocked);
        Assert.Equal(1, PlayerPrefs.GetInt(AppConfigs.Iapid_Levels));
        Assert.False(UnlockManager.instance.isFullUnlocked);
    }

    [Fact]
    public void WithTheNetworkDownTheShopAsksToConnectAndAsksTheStoreNothing()
    {
        Canvases();
        PluginManager.SetNetwork(false);
        ShopController.ShowShop(GameObject.Find("TopCanvas").transform);
        EngineHost.Run(1f);
        ShopController shop = Shown<ShopController>();

        // Neither press reaches the store, so no block layer shows. Each one adds the same connect
        // alert, in order.
        Press(shop.btnLevels);
        Press(shop.btnRestore);
        Assert.Null(GameObject.Find("TopCanvas/BlockLayer"));
        Assert.Equal(new[] { "Please connect to internet and try again!", "Please connect to internet and try again!" }, PluginManager.Instance.internalSDk.Alerts);
    }

    [Fact]
    public void RateUsOkAsksTheStoreForARatingClosesAndCallsBackOnce()
    {
        HomeUIController home = BuildHome();
        EngineHost.Run(3f);
        Press(home.btnRateUs);
        EngineHost.Run(0.5f);
        RateUS prompt = Shown<RateUS>();
        int calls = 0;
        prompt.OnCloseCallBack += () => calls++;

        // The second OK press asks for no second rating and makes no second callback.
        Press(prompt.btnOk);
        Press(prompt.btnOk);
        EngineHost.Run(0.5f);
        Assert.Equal(1, PluginManager.Instance.internalSDk.RateUsCount);
        Assert.Equal(1, calls);
        // Unity's == shows the prompt was destroyed; Shown then finds none under TopCanvas.
        Assert.True(prompt == null);
        Assert.Null(Shown<RateUS>());
    }

    [Fact]
    public void RateUsCancelOnTheAutoPromptOpensTheClickPromptWhichHandsTheCallbackOn()
    {
        Canvases();
        int calls = 0;
        // The auto prompt gets a callback that counts its calls.
        RateUS.ShowRateUS(GameObject.Find("TopCanvas").transform, RateUS.RateUSType.ByAuto, () => calls++);
        EngineHost.Run(0.5f);
        // Cancel on the auto prompt opens the click prompt and does not yet call back.
        Press(Shown<RateUS>().btnCancel);
        EngineHost.Run(0.5f);
        RateUS click = Shown<RateUS>();
        Assert.Equal("list_rateUS_Click(Clone)", click.name);
        Assert.Equal(0, calls);

        // Cancel on the click prompt runs the callback passed to the auto prompt, once, and asks
        // for no rating.
        Press(click.btnCancel);
        EngineHost.Run(0.5f);
        Assert.Equal(1, calls);
        Assert.Null(Shown<RateUS>());
        Assert.Equal(0, PluginManager.Instance.internalSDk.RateUsCount);
    }
}
