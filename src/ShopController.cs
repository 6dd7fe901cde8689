/*
 * Shop popup built on the purchase base class. ShowShop creates it from a Resources prefab. Init
 * wires each button press to a handler and registers the view with PopUpManager, and OnDestroy
 * unregisters it. Each buy handler first checks ad state, connectivity and ownership before
 * calling the inherited BuyByIapId. CheckIapId turns a bought product ID into UnlockManager flags
 * and a Messenger event, and OnPurchaseSuccess closes the shop after the full package.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ShopController : PurchaseController
{
    public GameObject btnClose;
    public GameObject btnFull;
    public GameObject btnTools;
    public GameObject btnLevels;
    public GameObject btnAds;
    public GameObject btnRestore;

    /// <summary>
    /// Loads the ShopPopUp prefab and parents it with worldPositionStays false, so its local layout
    /// is kept under the new parent.
    /// </summary>
    public static void ShowShop(Transform parent)
    {
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("ShopPopUp"));
        go.transform.SetParent(parent, false);
    }

    protected override void Init()
    {
        base.Init();
        EventTriggerListener.Get(btnClose).OnDown += (go, p) => OnClickClose();
        EventTriggerListener.Get(btnFull).OnDown += (go, p) => OnClickBuyFull();
        EventTriggerListener.Get(btnTools).OnDown += (go, p) => OnClickBuyTools();
        EventTriggerListener.Get(btnLevels).OnDown += (go, p) => OnClickBuyLevels();
        EventTriggerListener.Get(btnAds).OnDown += (go, p) => OnClickBuyAds();
        EventTriggerListener.Get(btnRestore).OnDown += (go, p) => OnClickShopRestore();
        // The open sound plays at once, while the ScaleEffect children appear half a second later
        // through showEffects.
        StartCoroutine(showEffects());
        playOpenSound();

        // Paired with removeView in OnDestroy, so the manager holds this view for as long as the
        // object exists.
        PopUpManager.Instance.addView(transform);
    }

    /// <summary>
    /// Base handling runs first. Only the full package then closes the shop, and the smaller
    /// packages leave it open.
    /// </summary>
    protected override void OnPurchaseSuccess(string iapId)
    {
        base.OnPurchaseSuccess(iapId);
        if (iapId == AppConfigs.Iapid_Full)
        {
            OnClickClose();
        }
    }

    /// <summary>
    /// Full and Ads both set IsAdRemovedByIAP. Full sets only isFullUnlocked, not the three single
    /// flags. Each branch broadcasts its own event, and an ID matching none of the four changes
    /// nothing.
    /// </summary>
    protected override void CheckIapId(string iapId)
    {
        if (iapId == AppConfigs.Iapid_Full)
        {
            PluginManager.Instance.IsAdRemovedByIAP = true;

            UnlockManager.instance.isFullUnlocked = true;
            Messenger.DispatchEvent("event_unlock_full");
        }
        else if (iapId == AppConfigs.Iapid_Tools)
        {
            UnlockManager.instance.isToolsUnlocked = true;
            Messenger.DispatchEvent("event_unlock_tools");
        }
        else if (iapId == AppConfigs.Iapid_Levels)
        {
            UnlockManager.instance.isLevelsUnlocked = true;
            Messenger.DispatchEvent("event_unlock_levels");
        }
        else if (iapId == AppConfigs.Iapid_Ads)
        {
            PluginManager.Instance.IsAdRemovedByIAP = true;

            UnlockManager.instance.isAdsUnlocked = true;
            Messenger.DispatchEvent("event_unlock_ads");
        }
    }

    void OnDestroy()
    {
        PopUpManager.Instance.removeView(transform);
    }

    /// <summary>
    /// After 0.5 s, calls show on every active ScaleEffect under this transform.
    /// </summary>
    IEnumerator showEffects()
    {
        yield return new WaitForSeconds(0.5f);
        ScaleEffect[] effects = transform.GetComponentsInChildren<ScaleEffect>();
        foreach (var e in effects) e.show();
    }

    /// <summary>
    /// The full package counts as owned through its own flag, or when tools, levels and ads were
    /// all bought separately. For example, tools plus levels without ads still allows buying it.
    /// </summary>
    void OnClickBuyFull()
    {
        // The press is dropped silently while a RewardAds instance exists or either level
        // interstitial is showing. The same guard opens every buy handler.
        if (RewardAds.instance != null || PluginManager.Instance.CheckAdIsShowed(AdType.level_fail_interstitial) || PluginManager.Instance.CheckAdIsShowed(AdType.level_complete_interstitial)) return;

        if (!PluginManager.netAvailable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
            return;
        }

        if (UnlockManager.instance.isFullUnlocked || (UnlockManager.instance.isToolsUnlocked && UnlockManager.instance.isLevelsUnlocked && UnlockManager.instance.isAdsUnlocked))
        {
            Debug.Log("you have already buy it");
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        BuyByIapId(AppConfigs.Iapid_Full);
    }

    void OnClickBuyTools()
    {
        if (RewardAds.instance != null || PluginManager.Instance.CheckAdIsShowed(AdType.level_fail_interstitial) || PluginManager.Instance.CheckAdIsShowed(AdType.level_complete_interstitial)) return;

        if (!PluginManager.netAvailable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
            return;
        }
        // Tools is refused when its own flag or the full flag is set, so owning the full package
        // blocks buying it again.
        if (UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isToolsUnlocked)
        {
            Debug.Log("you have already buy it");
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        BuyByIapId(AppConfigs.Iapid_Tools);
    }

    void OnClickBuyLevels()
    {
        if (RewardAds.instance != null || PluginManager.Instance.CheckAdIsShowed(AdType.level_fail_interstitial) || PluginManager.Instance.CheckAdIsShowed(AdType.level_complete_interstitial)) return;

        if (!PluginManager.netAvailable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
            return;
        }
        if (UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isLevelsUnlocked)
        {
            Debug.Log("you have already buy it");
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        BuyByIapId(AppConfigs.Iapid_Levels);
    }

    void OnClickBuyAds()
    {
        if (RewardAds.instance != null || PluginManager.Instance.CheckAdIsShowed(AdType.level_fail_interstitial) || PluginManager.Instance.CheckAdIsShowed(AdType.level_complete_interstitial)) return;

        if (!PluginManager.netAvailable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
            return;
        }
        if (UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isAdsUnlocked)
        {
            Debug.Log("you have already buy it");
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        BuyByIapId(AppConfigs.Iapid_Ads);
    }

    void OnClickShopRestore()
    {
        Restore();
    }

    /// <summary>
    /// Does nothing while the component is disabled. OnPurchaseSuccess also routes here, so the
    /// automatic close after a full purchase passes the same gate.
    /// </summary>
    void OnClickClose()
    {
        if (!enabled) return;
        doClose();
    }

    /// <summary>
    /// After the close sound, the popup's exit is left to viewEffect.disAppear.
    /// </summary>
    void doClose()
    {
        playCloseSound();

        viewEffect.disAppear();
    }
}
