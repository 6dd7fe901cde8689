// Stand-in for the SDK's module tracker: records the module entered and whether ads were asked for.
using UnityEngine;

public class ModuleManager : MonoBehaviour
{
    private static ModuleManager s_Instance;

    // Lives on a DontDestroyOnLoad object, so EngineHost.Reset clears it between tests.
    public static ModuleManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject("ModuleManager");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<ModuleManager>();
            }
            return s_Instance;
        }
    }

    public string CurrentModule { get; private set; }
    public bool AdsRequested { get; private set; }

    public void EnterModule(string moduleName, bool showAds)
    {
        Debug.Log("ModuleManager: enter " + moduleName + (showAds ? " (ads asked)" : ""));
        CurrentModule = moduleName;
        AdsRequested = showAds;
    }
}
