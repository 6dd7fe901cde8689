// Stand-in for the ad, billing and native SDK bridge: PluginManager, AdType and SkuType; answers unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum AdType
{
    FullAds,
    Reward,
    Inter,
    level_fail_interstitial,
    level_complete_interstitial
}

public enum SkuType
{
    INAPP
}

public class PluginManager : MonoBehaviour
{
    private static PluginManager s_Instance;

    // Lives on a DontDestroyOnLoad object, so EngineHost.Reset clears it between tests.
    public static PluginManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject("PluginManager");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<PluginManager>();
            }
            return s_Instance;
        }
    }

    public static bool netAvailable
    {
        get { return !Instance.m_NetworkDown; }
    }

    public InternalSdk internalSDk = new InternalSdk();
    public bool isIap;
    public bool IsAdRemovedByIAP { get; set; }

    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<AdType> OnAdsFailedHandler;

    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string> OnPurchaseFailedEvent;
    public event Action<string> OnPurchaseCancelledEvent;
    public event Action<string> OnRestoreFailedEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action<string> OnRestoreSuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;

    private bool m_RewardNextAd;
    private bool m_FailNextAd;
    private bool m_FailNextRequest;
    private bool m_CancelNextRequest;
    private bool m_NetworkDown;
    private readonly List<string> m_Delivered = new List<string>();

    public void AddNetworkCheckCallBack(Action<string> callback)
    {
        StartCoroutine(CallNextFrame(callback));
    }

    IEnumerator CallNextFrame(Action<string> callback)
    {
        yield return null;
        callback(netAvailable ? "connected" : "disconnected");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public bool CheckAdIsShowed(AdType adType)
    {
        return false;
    }

    // Returns false (nothing shown, no callback) unless a test asked for a reward.
    public bool ShowRewardAdOrShowCrossIfRewardNotReady(string placement)
    {
        if (m_FailNextAd)
        {
            m_FailNextAd = false;
            if (OnAdsFailedHandler != null)
            {
                OnAdsFailedHandler(AdType.Reward);
            }
            return true;
        }
        if (!m_RewardNextAd)
        {
            return false;
        }
        m_RewardNextAd = false;
        RaiseAdsShow(AdType.Reward);
        if (OnAdsRewardHandler != null)
        {
            OnAdsRewardHandler("reward", 1, false);
        }
        RaiseAdsRemove(AdType.Reward);
        return true;
    }

    public void ShowInterstitialRewardAd(Action<bool> callback)
    {
        if (!m_RewardNextAd)
        {
            callback(false);
            return;
        }
        m_RewardNextAd = false;
        RaiseAdsShow(AdType.Inter);
        callback(true);
        RaiseAdsRemove(AdType.Inter);
    }

    public void PurchaseById(string iapId, SkuType type)
    {
        Debug.Log("PluginManager: purchase " + iapId + " (stand-in: nothing bought)");
        if (OnStartIapEvent != null)
        {
            OnStartIapEvent();
        }
        if (m_FailNextRequest)
        {
            m_FailNextRequest = false;
            Action<string> failed = m_CancelNextRequest ? OnPurchaseCancelledEvent : OnPurchaseFailedEvent;
            if (failed != null)
            {
                failed(iapId);
            }
        }
        if (OnEndIapEvent != null)
        {
            OnEndIapEvent();
        }
    }

    public void RestoreAllPurchases()
    {
        if (m_FailNextRequest)
        {
            m_FailNextRequest = false;
            if (OnRestoreFailedEvent != null)
            {
                OnRestoreFailedEvent(null);
            }
            return;
        }
        if (OnRestoreQuerySuccessEvent != null)
        {
            OnRestoreQuerySuccessEvent(m_Delivered.ToArray());
        }
    }

    // ---- Test controls of the stand-in: called by tests only, never by src. ----

    // Raises the store's purchase-success event for sku, as a real purchase would; restore then
    // reports it.
    public void DeliverPurchase(string sku)
    {
        if (!m_Delivered.Contains(sku))
        {
            m_Delivered.Add(sku);
        }
        if (OnPurchaseSuccessEvent != null)
        {
            OnPurchaseSuccessEvent(sku);
        }
    }

    // Makes the next rewarded or interstitial-reward ad show and report a reward.
    public void RewardNextAd()
    {
        m_RewardNextAd = true;
    }

    // Makes the next rewarded ad report ready, then fail to show.
    public void FailNextAd()
    {
        m_FailNextAd = true;
    }

    // Makes the next purchase report failed (or cancelled), or the next restore report failed.
    public void FailNextRequest(bool cancelled)
    {
        m_FailNextRequest = true;
        m_CancelNextRequest = cancelled;
    }

    // Takes the network down or brings it back up; it is up again after EngineHost.Reset.
    public static void SetNetwork(bool up)
    {
        Instance.m_NetworkDown = !up;
    }

    // ---- end of test controls ----

    void RaiseAdsShow(AdType adType)
    {
        if (OnAdsShowHandler != null)
        {
            OnAdsShowHandler(adType);
        }
    }

    void RaiseAdsRemove(AdType adType)
    {
        if (OnAdsRemoveHandler != null)
        {
            OnAdsRemoveHandler(adType);
        }
    }
}
