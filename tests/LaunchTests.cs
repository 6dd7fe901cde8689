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

        EngineHost.Run(1f);
        Assert.False(GameData.Instance.isFirstRun());
        Assert.False(page.GetComponent<Native2DLayerScaler>().enabled);
        Assert.NotEqual("HomePage", SceneManager.GetActiveScene().name);

        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "HomePage", 10f));
        Assert.Equal(1, GameData.Instance.MaxAvailableId);
        Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
    }
}
