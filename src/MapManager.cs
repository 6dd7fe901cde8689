/*
 * Starts preloading when the map scene begins and enters the map module. EnterModule's second
 * argument is false after StoryPage, and otherwise the inverse of IsAdRemovedByIAP.
 */
using UnityEngine;
using UnityEngine.UI;


public class MapManager : BasePageManager
{
    protected virtual void Start()
    {
        StartPreLoad();

        if (SceneLoading.preScenename == "StoryPage")
        {
            ModuleManager.Instance.EnterModule("comb1.0_map", false);
        }
        else
        {
            ModuleManager.Instance.EnterModule("comb1.0_map", !PluginManager.Instance.IsAdRemovedByIAP);
        }
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

}
