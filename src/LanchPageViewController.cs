/*
 * Boots the game: it loads saved progress and purchase flags, marks ads as removed when a full or
 * ads unlock was bought, and sets up defaults on first run. The network check callback is what
 * moves things on. Once it fires, LoadScene waits five seconds, starts the music if one is set and
 * switches to the home page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LanchPageViewController : MonoBehaviour
{
    public AudioClip bgMusic;
    public GameObject tweenObj;
    IEnumerator Start()
    {
        //load data
        GameData.Instance.loadDatas();
        UnlockManager.instance.loadData();

        if(UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isAdsUnlocked)
        {
            PluginManager.Instance.IsAdRemovedByIAP = true;
        }

        //first run
        if (GameData.Instance.isFirstRun())
        {
           GameData.Instance.initGameData();
        }

        PluginManager.Instance.AddNetworkCheckCallBack((msg) =>
        {
            StartCoroutine(LoadScene());
        });

        GetComponent<Native2DLayerScaler>().enabled = false;
        yield return new WaitForSeconds(5.1f);
    }
    IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(5f);
        if (bgMusic != null)
        {
            AudioManager.Instance.PlayBgMusic(bgMusic, true);
        }
        MySceneManager.Instance.replaceSceneNoAds("HomePage", false, 0f);
    }
}
