using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for the first scene. It registers what the launch and home
/// scenes and the prefabs they load would hold, builds the launch page and runs frames until the
/// home page shows its Play button.
/// </summary>
public static class Program
{
    static GameObject s_btnPlay;

    public static int Main()
    {
        EngineHost.RegisterPrefab("SceneLoading", BuildSceneLoading);
        EngineHost.RegisterScene("HomePage", BuildHomePage);

        // The launch scene.
        GameObject launch = new GameObject("LanchPage");
        launch.AddComponent<Native2DLayerScaler>();
        launch.AddComponent<LanchPageViewController>();

        if (!EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "HomePage", 30f))
        {
            return Fail("The launch page did not open the home page.");
        }
        Console.WriteLine("The launch page handed over to the home page (" + Time.time.ToString("0.0") + " s).");

        // The home screen hides Play behind its intro, then shows it.
        if (!EngineHost.RunUntil(() => !s_btnPlay.activeSelf, 5f) || !EngineHost.RunUntil(() => s_btnPlay.activeInHierarchy, 30f))
        {
            return Fail("The home page did not show its Play button.");
        }
        Console.WriteLine("The home page is up: Play is shown (" + Time.time.ToString("0.0") + " s).");
        return 0;
    }

    static int Fail(string message)
    {
        Console.WriteLine(message);
        return 1;
    }

    static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>The loading overlay that MySceneManager makes for each scene change.</summary>
    static GameObject BuildSceneLoading()
    {
        GameObject go = new GameObject("SceneLoading");
        SceneLoading loading = go.AddComponent<SceneLoading>();
        loading.group = go.AddComponent<CanvasGroup>();
        loading.loadingContent = Child("loadingContent", go.transform).transform;
        return go;
    }

    /// <summary>What the home scene holds: its canvases, the home manager and the home screen.</summary>
    static void BuildHomePage()
    {
        Child("TopCanvas", null);
        Child("CanvasUI", Child("Level", null).transform);

        new GameObject("HomePageManager").AddComponent<HomePageManager>();

        GameObject root = new GameObject("HomeUI");
        root.SetActive(false);
        HomeUIController home = root.AddComponent<HomeUIController>();
        home.shade = Child("shade", root.transform).AddComponent<Image>();
        home.animation = Child("animation", root.transform).AddComponent<SkeletonAnimation>();
        home.btnPlay = Child("btn_play", root.transform);
        home.btnShop = Child("btn_shop", root.transform);
        home.btnRateUs = Child("btn_rateus", root.transform);
        home.btnPrivacy = Child("btn_privacy", root.transform);
        home.btnReset = Child("btn_reset", root.transform);
        root.SetActive(true);
        s_btnPlay = home.btnPlay;
    }
}
