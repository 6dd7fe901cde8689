/*
 * A loading screen that survives scene changes: it fades in, optionally loads nextScene
 * asynchronously, then fades out and destroys itself. ShowLoading waits delay seconds and shows
 * the content for two seconds if IsShowLoading. It then raises OnLoadStart and, when isAutoLoad is
 * set, chains LoadScene and RemoveLoading. Without isAutoLoad, the caller must start those
 * coroutines itself. The static current points at the live instance until doRemoveLoading.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using DG.Tweening;

public class SceneLoading : MonoBehaviour
{
	/// <summary>
	/// Name of the active scene, captured just before each load starts.
	/// </summary>
	public static string preScenename;
	public static SceneLoading current;
	public CanvasGroup group;
	public float delay;
	public float tweenTime = 0.5f;
	public string nextScene;
	public bool isAutoLoad;
	public Transform loadingContent;
	public bool IsShowLoading = true;
	public event Action OnLoadStart;
	private AsyncOperation m_ao;
	public AsyncOperation asyncOperation
	{
		get { return m_ao; }
	}

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
		current = this;
	}

	void Start ()
	{
		loadingContent.gameObject.SetActive (false);
	}

	public IEnumerator ShowLoading ()
	{
		group.alpha = 0;
		yield return new WaitForSeconds (delay);
		if (IsShowLoading) {
			group.alpha = 1;
			loadingContent.gameObject.SetActive (true);
			yield return new WaitForSeconds (2f);

		}
		if (OnLoadStart != null)
			OnLoadStart ();
		if (isAutoLoad) {
			StartCoroutine (LoadScene ());
		}
	}

	public IEnumerator LoadScene ()
	{
		preScenename = SceneManager.GetActiveScene ().name;
		if (OnLoading != null)
			OnLoading ();
		// A one-second pause after OnLoading, before audio stops and the async load begins.
		yield return new WaitForSeconds (1);
		AudioManager.Instance.StopAll (false);
		m_ao = SceneManager.LoadSceneAsync (nextScene);
		while (!m_ao.isDone) {
			yield return 0;
		}
        m_ao = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
        // If preloading is still running, OnLoadEnd and the fade-out wait for its callback;
        // otherwise they happen at once.
        if (PreLoadResourcesManager.Instance != null && !PreLoadResourcesManager.Instance.isAllready)
        {
            PreLoadResourcesManager.Instance.CallBack += delegate ()
            {
                if (OnLoadEnd != null)
                    OnLoadEnd();
                if (isAutoLoad)
                {
                    StartCoroutine(RemoveLoading());
                }
            };
        }
        else
        {
            if (OnLoadEnd != null)
                OnLoadEnd();
            if (isAutoLoad)
            {
                StartCoroutine(RemoveLoading());
            }
        }
		
	}

	public IEnumerator RemoveLoading ()
	{
		yield return new WaitForEndOfFrame();
		// Fades the group to zero after a 0.2 second delay. With the default tweenTime of 0.5, the
		// screen is gone 0.7 seconds after the frame ends.
		yield return group.DOFade (0, tweenTime).SetDelay (0.2f).WaitForCompletion ();
		doRemoveLoading ();

	}

	public void doRemoveLoading ()
	{
		current = null;
		Destroy (gameObject);
        if (OnRemoved != null)
            OnRemoved();
	}

	void Update ()
	{

		// m_ao is null before and after a load. During that time the object destroys itself if a
		// target scene is set and PluginManager.isIap is true.
		if (m_ao != null) {
			print ("Loading scene ..." + m_ao.progress);
		} else {
			if (!string.IsNullOrEmpty (nextScene) && PluginManager.Instance.isIap) {
				Destroy (gameObject);
			}
		}
	}

	public event Action OnLoading;
	public event Action OnRemoved;
	public event Action OnLoadEnd;
}
