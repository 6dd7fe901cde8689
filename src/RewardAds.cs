/*
 * A short-lived panel that shows a rewarded ad as soon as it starts and forwards the outcome
 * through OnReward or OnFailed before destroying itself. It pauses the game through Time.timeScale
 * while an interstitial or rewarded ad is on screen. While the panel exists, the static instance
 * points at it. In the Windows or macOS editor, it grants a reward of amount 1 at once, with no
 * ad.
 */
using UnityEngine;
using System;

public class RewardAds : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared only in removeAdsView, just before destruction.
    /// </summary>
    public static RewardAds instance = null;
    public event Action<string, int, bool> OnReward;
    public event Action<AdType> OnFailed;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        showAds();
    }

    void showAds()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            OnAdsRewardHandler("itemName", 1, false);
            removeAdsView();
            return;
        }
        // When the call returns false, the panel removes itself without raising OnReward or
        // OnFailed, so subscribers hear nothing.
        bool isAdReady=PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady(null);
        if (!isAdReady)
        {
            removeAdsView();
        }
    }

    /// <summary>
    /// PluginManager handlers are attached while enabled and detached in OnDisable, which Unity
    /// also runs when the object is destroyed.
    /// </summary>
    void OnEnable()
    {
        PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
        PluginManager.Instance.OnAdsFailedHandler += OnAdsFailedHandler;
        PluginManager.Instance.OnAdsShowHandler += OnAdsShow;
        PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemove;
    }

    void OnDisable()
    {
        PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
        PluginManager.Instance.OnAdsFailedHandler -= OnAdsFailedHandler;
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShow;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemove;
    }
    void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        if (OnReward != null)
            OnReward(itemName, amount, isSkipped);
        resumeGame();
        removeAdsView();
    }
    void OnAdsFailedHandler(AdType adType)
    {
        if (OnFailed != null)
            OnFailed(adType);
        // A failed interstitial only forwards the event; only a failed rewarded ad resumes the
        // game and ends the panel.
        if (adType == AdType.Reward)
        {
            resumeGame();
            removeAdsView();
        }
    }

    void OnAdsShow(AdType adType)
    {
        if (adType == AdType.Inter || adType == AdType.Reward)
        {
            pauseGame();
        }
    }

    void OnAdsRemove(AdType adType)
    {
        if (adType == AdType.Inter || adType == AdType.Reward)
        {
            resumeGame();
        }
    }


    void pauseGame()
    {
        Time.timeScale = 0f;
    }

    void resumeGame()
    {
        Time.timeScale = 1f;
    }

    void removeAdsView()
    {
        instance = null;
        Destroy(gameObject);
    }
}
