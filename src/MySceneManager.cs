using UnityEngine;

/// <summary>
/// Scene changes. The load itself is done by the SceneLoading overlay made from its Resources
/// prefab.
/// </summary>
public class MySceneManager
{
    /// <summary>
    /// The level scenes in level order: level 1 is LevelScenes[0].
    /// </summary>
    public static readonly string[] LevelScenes = new string[]
    {
        "WardRoom",
        "DiningRoom",
        "BathRoom",
        "BedRoom",
        "MovieTheater"
    };

    private const string LOADING_PREFAB = "SceneLoading";

    private static MySceneManager m_instance;

    public static MySceneManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new MySceneManager();
            }
            return m_instance;
        }
    }

    MySceneManager()
    {
    }

    /// <summary>
    /// Loads sceneName behind the loading overlay, shown when isShowLoading, after delay seconds.
    /// </summary>
    public void replaceSceneNoAds(string sceneName, bool isShowLoading = true, float delay = 0)
    {
        Messenger.DispatchEvent("event_replace_scene");

        GameObject go = Object.Instantiate(Resources.Load<GameObject>(LOADING_PREFAB));
        SceneLoading loading = go.GetComponent<SceneLoading>();
        loading.nextScene = sceneName;
        loading.isAutoLoad = true;
        loading.IsShowLoading = isShowLoading;
        loading.delay = delay;
        loading.StartCoroutine(loading.ShowLoading());
    }
}
