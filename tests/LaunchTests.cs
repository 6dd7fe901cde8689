/*
 * Tests start the game from a launch page holding a Native2DLayerScaler and a
 * LanchPageViewController, and follow it until the home page is loaded. The first checks that the
 * first run is marked, that the scaler is switched off and that a fresh save begins at level 1.
 * The theory checks that a saved full or ads pack removes ads from launch on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void LaunchPageInitialisesTheSaveAndOpensTheHomePageAfterTheNetworkCheck()
    {
        GameObject page = Node("LanchPage");
        page.AddComponent<Native2DLayerScaler>();
        page.AddComponent<LanchPageViewController>();
        Assert.True(GameData.Instance.isFirstRun());

        // Within a second the first-run mark is set and the scaler disabled, but the home page
        // waits for the network check.
        EngineHost.Run(1f);
        Assert.False(GameData.Instance.isFirstRun());
        Assert.False(page.GetComponent<Native2DLayerScaler>().enabled);
        Assert.NotEqual("HomePage", SceneManager.GetActiveScene().name);

        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "HomePage", 10f));
        Assert.Equal(1, GameData.Instance.MaxAvailableId);
        Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
    }

    [Theory]
    [InlineData(AppConfigs.Iapid_Full, true)]
    [InlineData(AppConfigs.Iapid_Ads, true)]
    [InlineData(AppConfigs.Iapid_Levels, false)]
    public void ABoughtFullOrAdsPackRemovesAdsFromTheLaunchOn(string pack, bool adsRemoved)
    {
        // The save as a purchase writes it (UnlockManager stores each pack as 1).
        PlayerPrefs.SetInt(pack, 1);
        // The home page builder adds a HomePageManager, so loading it enters the home module this
        // test waits for.
        EngineHost.RegisterScene("HomePage", () => Node("HomePageManager").AddComponent<HomePageManager>());
        GameObject page = Node("LanchPage");
        page.AddComponent<Native2DLayerScaler>();
        page.AddComponent<LanchPageViewController>();

        EngineHost.Run(0.5f);
        Assert.Equal(adsRemoved, PluginManager.Instance.IsAdRemovedByIAP);
        Assert.True(EngineHost.RunUntil(() => ModuleManager.Instance.CurrentModule == "comb1.0_home", 10f));
        // Ads are requested on entering home only when no pack removed them.
        Assert.Equal(!adsRemoved, ModuleManager.Instance.AdsRequested);
    }
}
