/*
 * Base for shop views that listen to PluginManager purchase and restore events while enabled. It
 * turns them into alert dialogs, block-layer changes and calls to CheckIapId. Both a successful
 * purchase and every restored id go through CheckIapId, which subclasses override to grant the
 * item. Subscriptions are added in OnEnable and removed in OnDisable, so a disabled view gets no
 * callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseController : SoundView
{
    /// <summary>
    /// Grants the item before showing the thank-you dialog, then removes the block layer.
    /// </summary>
    protected virtual void OnPurchaseSuccess(string iapId)
    {
        print("OnPurchaseSuccess");
        CheckIapId(iapId);
        PluginManager.Instance.internalSDk.popAlertDialog("Thank you for your purchase.");

        BlockLayer.Remove(0);
    }
    /// <summary>
    /// Failure and cancellation only show a dialog.
    /// </summary>
    private void OnPurchaseFailed(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Purchase failed.");
    }
    private void OnPurchaseCancelled(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Your purchase was canceled. No purchase was made and your account was not charged.");
    }

    private void OnRestoreFailed(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("We have detected a problem restoring your purchases. No purchases were restored. Please check your device settings and storage and try again later..");
    }

    /// <summary>
    /// A null or empty list does nothing; otherwise each id is passed to CheckIapId in order.
    /// </summary>
    private void OnRestoreQuerySuccess(string[] iapIds)
    {
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string iapId = iapIds[i];
                this.CheckIapId(iapId);
            }
        }
    }
    /// <summary>
    /// Restored items are granted from the query result, not here.
    /// </summary>
    private void OnRestoreSuccess(string iapId)
    {
    }
    private void OnRestoreCancelled(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Sorry, restore transaction failed !");
    }
    private void OnNoRestore()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Sorry! It looks like you haven't purchased anything yet.");
    }
    /// <summary>
    /// The block layer is shown when a store request starts and removed in OnProductRequestEnd.
    /// </summary>
    private void OnProductRequestBegin()
    {
        BlockLayer.Show();
    }
    private void OnProductRequestEnd()
    {
        print("OnProductRequestEnd");

        BlockLayer.Remove(2);
    }
    private void OnProductsNotReady()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Purchase not ready.");
    }


    public void BuyByIapId(string iapId)
    {
        // In the editor the store is skipped: BuyByIapId("x") becomes OnRestoreQuerySuccess(["x"])
        // and then CheckIapId("x"), with no dialog shown and the block layer untouched.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            string[] temp = { iapId };
            OnRestoreQuerySuccess(temp);
        }
        else
        {
            PluginManager.Instance.PurchaseById(iapId, SkuType.INAPP);
        }
    }

    public void Restore()
    {
        // Restore is only requested when PluginManager reports a network; otherwise the user is
        // asked to connect.
        if (PluginManager.netAvailable)
        {
            PluginManager.Instance.RestoreAllPurchases();
        }
        else
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
        }
    }

    /// <summary>
    /// Each handler is added once per enable and removed in OnDisable, so handlers are not added
    /// twice across enable cycles.
    /// </summary>
    void OnEnable()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnPurchaseFailedEvent += OnPurchaseFailed;
        PluginManager.Instance.OnPurchaseCancelledEvent += OnPurchaseCancelled;
        PluginManager.Instance.OnRestoreFailedEvent += OnRestoreFailed;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnRestoreSuccessEvent += OnRestoreSuccess;
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
    }
    void OnDisable()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnPurchaseFailedEvent -= OnPurchaseFailed;
        PluginManager.Instance.OnPurchaseCancelledEvent -= OnPurchaseCancelled;
        PluginManager.Instance.OnRestoreFailedEvent -= OnRestoreFailed;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnRestoreSuccessEvent -= OnRestoreSuccess;
        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
    }

    /// <summary>
    /// Does nothing by default; subclasses grant the purchased item here.
    /// </summary>
    protected virtual void CheckIapId(string iapId)
    {

    }
}
