/*
 * Builds a small purchase popup from the "MiniShopPopUp" prefab and routes its buttons to several
 * actions: in-app purchases of the full, tools or levels package, the main shop, or a rewarded ad
 * that grants something for free. ShowMiniShop instantiates the popup and stores the shop type.
 * Init branches on that type, so the type must be set before Init runs. For the Tools type, Init
 * hides the popup, requests an interstitial reward ad and destroys itself instead of wiring
 * buttons. Callers subscribe to OnGetFree and OnPurchaseSuccessAction to hear of a free grant or a
 * completed purchase. CheckIapId turns a purchased product id into unlock flags plus a Messenger
 * broadcast.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class MiniShopController : PurchaseController
{
    public enum ShopType { Tools, Levels }

    /// <summary>
    /// The Levels type shows imgLevels and binds btnLevels in Init, alongside the close, full, main
    /// shop and get-free buttons.
    /// </summary>
    public GameObject btnClose;
    public GameObject btnFull;
    public GameObject btnMainShop;
    public GameObject btnDecorations;
    public GameObject btnLevels;
    public GameObject btnGetFree;
    public GameObject imgDecorations;
    public GameObject imgLevels;

    /// <summary>
    /// Only writable through shopType. If it is never set it holds Tools, the enum's first value,
    /// which sends Init down the ad-only path.
    /// </summary>
    ShopType m_shopType;
    public ShopType shopType
    {
        set
        {
            m_shopType = value;
        }
    }
    /// <summary>
    /// Loads the prefab from Resources and parents it with worldPositionStays false, so it keeps
    /// its prefab-local layout under parent. The type is set before the controller is returned, so
    /// callers can then subscribe to its events.
    /// </summary>
    public static MiniShopController ShowMiniShop(Transform parent, ShopType shopType)
    {

        GameObject go = Instantiate(Resources.Load<GameObject>("MiniShopPopUp"));
        go.transform.SetParent(parent, false);
        MiniShopController controller = go.transform.GetComponent<MiniShopController>();
        controller.shopType = shopType;
        return controller;
    }

    protected override void Init()
    {
        base.Init();
        // Tools type: no popup UI at all. The lambda closes over this instance, so it can still
        // raise OnGetFree after the object is destroyed below.
        if (m_shopType == ShopType.Tools)
        {
            gameObject.SetActive(false);
            PluginManager.Instance.ShowInterstitialRewardAd((bool flag) =>
                {
                    if (flag)
                    {
                        if (OnGetFree != null)
                            OnGetFree();
                        // Cleared after firing, so a second true result does not invoke the
                        // subscribers again.
                        OnGetFree = null;
                    }
                });
            Destroy(gameObject);
            return;
        }
        // Each anonymous delegate ignores the pointer arguments and only forwards to its click
        // handler.
        EventTriggerListener.Get(btnClose).OnDown += delegate (GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
          {
              OnClickClose();
          };
        EventTriggerListener.Get(btnFull).OnDown += delegate (GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
        {
            OnClickBuyFull();
        };

        EventTriggerListener.Get(btnMainShop).OnDown += delegate (GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
        {
            OnClickMainShop();
        };
        EventTriggerListener.Get(btnGetFree).OnDown += delegate (GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
        {
            OnClickGetFree();
        };


        if (m_shopType == ShopType.Tools)
        {
            imgDecorations.SetActive(true);
            EventTriggerListener.Get(btnDecorations).OnDown += delegate (GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
            {
                OnClickBuyTools();
            };
        }
        else
        {
            imgLevels.SetActive(true);

            EventTriggerListener.Get(btnLevels).OnDown += delegate (GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
            {
                OnClickBuyLevels();
            };
        }
        // The coroutine waits half a second before scaling children in, while the open sound plays
        // at once.
        StartCoroutine(showEffects());
        playOpenSound();

        // Paired with removeView in OnDestroy.
        PopUpManager.Instance.addView(transform);
    }

    /// <summary>
    /// Raised by three paths: the Tools interstitial callback, an unskipped rewarded ad in
    /// getFreeSuccess, and OnAdsRemovedHandler.
    /// </summary>
    public event Action OnGetFree;

    /// <summary>
    /// Reacts only to the interstitial type. It unsubscribes itself first, so it runs once, then
    /// raises and clears OnGetFree and destroys the popup.
    /// </summary>
    void OnAdsRemovedHandler(AdType adType)
    {
        if (adType == AdType.Inter)
        {
            PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
            if (OnGetFree != null)
                OnGetFree();
            OnGetFree = null;
            Destroy(gameObject);
        }
    }

    public event Action OnPurchaseSuccessAction;

    /// <summary>
    /// Runs the base handling, notifies subscribers, then closes through OnClickClose, which does
    /// nothing while the component is disabled.
    /// </summary>
    protected override void OnPurchaseSuccess(string iapId)
    {
        base.OnPurchaseSuccess(iapId);
        if (OnPurchaseSuccessAction != null)
            OnPurchaseSuccessAction();
        OnClickClose();
    }


    void OnDestroy()
    {
        PopUpManager.Instance.removeView(transform);
    }

    IEnumerator showEffects()
    {
        yield return new WaitForSeconds(0.5f);
        // Only active ScaleEffect children are found, because GetComponentsInChildren skips
        // inactive objects by default.
        Effect[] effects = transform.GetComponentsInChildren<ScaleEffect>();
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].show();
        }
    }

    /// <summary>
    /// Guards run in this order: an open RewardAds panel, an ad on screen, no network, then already
    /// owned. Owning the full pack counts as owned, and so does owning all three of tools, levels
    /// and ad removal separately. With isToolsUnlocked, isLevelsUnlocked and isAdsUnlocked all
    /// true, the user gets the alert instead of a purchase.
    /// </summary>
    void OnClickBuyFull()
    {
        if (RewardAds.instance != null)
            return;
        if (PluginManager.Instance.CheckAdIsShowed(AdType.Reward) || PluginManager.Instance.CheckAdIsShowed(AdType.Inter))
            return;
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

    /// <summary>
    /// Uses the same guards as OnClickBuyFull, except that owned means the full pack or the tools
    /// pack alone.
    /// </summary>
    void OnClickBuyTools()
    {
        if (RewardAds.instance != null)
            return;
        if (PluginManager.Instance.CheckAdIsShowed(AdType.Reward) || PluginManager.Instance.CheckAdIsShowed(AdType.Inter))
            return;
        if (!PluginManager.netAvailable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
            return;
        }
        if (UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isToolsUnlocked)
        {
            Debug.Log("you have already buy it");
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        BuyByIapId(AppConfigs.Iapid_Tools);
    }

    /// <summary>
    /// Checks the network before the ad guards, so an offline user sees the alert even while an ad
    /// panel is open.
    /// </summary>
    void OnClickBuyLevels()
    {
        if (!PluginManager.netAvailable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
            return;
        }
        if (RewardAds.instance != null)
            return;
        if (PluginManager.Instance.CheckAdIsShowed(AdType.Reward) || PluginManager.Instance.CheckAdIsShowed(AdType.Inter))
            return;

        if (UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isLevelsUnlocked)
        {
            Debug.Log("you have already buy it");
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        BuyByIapId(AppConfigs.Iapid_Levels);
    }

    /// <summary>
    /// Starts this popup's disappear effect and opens the main shop under the object named
    /// TopCanvas, which is looked up by name at click time.
    /// </summary>
    void OnClickMainShop()
    {

        doClose();
        ShopController.ShowShop(GameObject.Find("TopCanvas").transform);
    }

    /// <summary>
    /// RewardAds sets its static instance in Awake, so the first guard blocks a second panel while
    /// one exists. If the prefab fails to load, nothing happens.
    /// </summary>
    void OnClickGetFree()
    {
        if (RewardAds.instance != null)
            return;
        if (PluginManager.Instance.CheckAdIsShowed(AdType.Reward) || PluginManager.Instance.CheckAdIsShowed(AdType.Inter))
            return;
        if (!PluginManager.netAvailable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
            return;
        }
        var rewardPanel = Resources.Load<RectTransform>("RewardAds");
        if (rewardPanel)
        {

            var panel = Instantiate(rewardPanel) as RectTransform;
            var rewardController = panel.GetComponent<RewardAds>();
            // Subscribed before parenting. The panel shows its ad from Start, and the reward
            // result arrives in getFreeSuccess.
            rewardController.OnReward += new Action<string, int, bool>(getFreeSuccess);
            panel.SetParent(GameObject.Find("TopCanvas").transform, false);
        }
    }

    /// <summary>
    /// Closes in both cases, but only an unskipped ad raises OnGetFree.
    /// </summary>
    void getFreeSuccess(string itemName, int amount, bool isSkipped)
    {
        if (!isSkipped)
        {
            if (OnGetFree != null)
                OnGetFree();
        }

        doClose();
    }

    void OnClickClose()
    {
        if (this.enabled)
            doClose();
    }

    /// <summary>
    /// Does not destroy the object directly; it plays the close sound and hands off to viewEffect's
    /// disappear animation.
    /// </summary>
    void doClose()
    {
        playCloseSound();
        viewEffect.disAppear();
    }

    /// <summary>
    /// Ids matching none of the three products leave all state unchanged. The full pack also marks
    /// ads as removed by IAP. SceneLockedController listens for event_unlock_full and
    /// event_unlock_levels to drop its lock panel.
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
    }
}
