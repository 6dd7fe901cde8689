using UnityEngine;

/// <summary>
/// Base of a page's manager: StartPreLoad runs the scene's preloader and calls PreLoadComplete
/// when it is done.
/// </summary>
public class BasePageManager : MonoBehaviour
{
    protected void StartPreLoad()
    {
        PreLoadResourcesManager.Instance.StartPreLoad(PreLoadComplete);
    }

    protected virtual void PreLoadComplete()
    {
        Debug.Log(name + ": preload complete");
    }
}
