/*
 * Covers a locked level with a dimming mask and a pulsing lock button, and opens the levels mini
 * shop so the player can unlock it. Show creates at most one panel at a time, tracked in the
 * static Instance, and only when UnlockManager reports the scene as locked. Start runs the intro
 * animation and then opens the shop itself. A free grant from the shop saves the unlock and calls
 * Remove. The event_unlock_levels and event_unlock_full broadcasts from
 * MiniShopController.CheckIapId also call Remove. Remove plays the unlock effect, fades out,
 * raises Removed and clears Instance.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class SceneLockedController : MonoBehaviour
{
    public static SceneLockedController Instance;

    private Tween m_yoyoTween;

    public Image mask;

    public Transform btnLock;

    [HideInInspector]
    public string unlockId;

    Vector3 m_LockSc;

    MiniShopController miniShop;

    event Action OnQuit;

    event Action Removed;

    void OnEnable()
    {
        Messenger.AddListener("event_unlock_levels", Remove);
        Messenger.AddListener("event_unlock_full", Remove);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("event_unlock_levels", Remove);
        Messenger.RemoveListener("event_unlock_full", Remove);
        Messenger.RemoveListener("event_unlock_level", Remove);
    }




    /// <summary>
    /// Returns early when a panel already exists. It also returns on a null or empty sceneId, but
    /// that is checked only after the lock query. The panel goes under the object found at
    /// Level/CanvasUI and is placed last, so it draws over its siblings.
    /// </summary>
    public static void Show(string sceneId, Action OnQuit, Action Removed)
    {
        if (Instance != null)
            return;
        Debug.Log("sceneId" + sceneId);
        if (UnlockManager.instance.Islocked(UnlockManager.UnLockTime.UnLockInTime, sceneId, MiniShopController.ShopType.Levels))
        {
            if (string.IsNullOrEmpty(sceneId))
                return;
            var panel = Resources.Load<Transform>("SceneLocked");
            var locker = Instantiate(panel) as Transform;
            var sceneLocker = locker.GetComponent<SceneLockedController>();
            sceneLocker.unlockId = sceneId;
            sceneLocker.Removed = Removed;
            sceneLocker.OnQuit = OnQuit;
            var parent = GameObject.Find("Level/CanvasUI").transform;
            locker.SetParent(parent, false);
            locker.SetAsLastSibling();
            locker.localScale = Vector3.one;
            Instance = sceneLocker;
        }
    }

    IEnumerator Start()
    {
        (this.transform as RectTransform).offsetMin = new Vector2(0, 0);
        (this.transform as RectTransform).offsetMax = new Vector2(0, 0);
        // The prefab's lock scale is saved before zeroing it, so the pop-in and the 1.1 times yoyo
        // pulse are both relative to it.
        m_LockSc = btnLock.localScale;
        mask.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        btnLock.localScale = Vector3.zero;
        // The button stays disabled through the fade, the pop-in and a further quarter second:
        // 0.25 + 0.5 + 0.25, about one second in total.
        btnLock.GetComponent<Button>().enabled = false;
        yield return mask.DOFade(0.7f, 0.25f).WaitForCompletion();
        yield return btnLock.DOScale(m_LockSc, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        m_yoyoTween = btnLock.DOScale(m_LockSc * 1.1f, 1.0f).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.25f);
        btnLock.GetComponent<Button>().enabled = true;

        // Registered here, unlike the pack events in OnEnable, and removed with them in OnDisable.
        Messenger.AddListener("event_unlock_level", Remove);
        // After the intro, the shop opens automatically, as if the lock had been tapped.
        if (btnLock)
            OnClickLock();
    }

    void ShowVideoAlert()
    {
        var topCanvas = GameObject.Find("TopCanvas").transform;
        miniShop = MiniShopController.ShowMiniShop(topCanvas, MiniShopController.ShopType.Levels);
        miniShop.OnGetFree += OnUnlock;
    }

    /// <summary>
    /// Runs whenever the mini shop raises OnGetFree, saving the unlock under unlockId before
    /// removing the panel.
    /// </summary>
    void OnUnlock()
    {
        UnlockManager.instance.SaveUnlock(UnlockManager.UnLockTime.UnLockInTime, unlockId);
        Remove();
    }

    public void OnClickMap()
    {
        if (OnQuit != null)
            OnQuit();
    }

    public void OnClickLock()
    {
        // m_yoyoTween is set only at the end of the intro and cleared in Remove, so taps before
        // the pulse starts or after removal do nothing.
        if (this.enabled && m_yoyoTween != null)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button");
            ShowVideoAlert();
        }
    }

    public void Remove()
    {
        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");
        var effect = Instantiate(Resources.Load("17unlock")) as GameObject;
        effect.transform.position = btnLock.position;
        // Disabling the component also triggers OnDisable, which unregisters the Messenger
        // listeners, so another unlock event cannot call Remove again.
        this.enabled = false;

        m_yoyoTween.Kill();
        m_yoyoTween = null;
        btnLock.GetComponent<Button>().interactable = false;
        btnLock.DOScale(0.0f, 0.4f).SetEase(Ease.InOutBack);

        mask.DOFade(0, 0.25f).SetDelay(0.3f).OnComplete(() =>
        {
            if (Removed != null)
                Removed();
            // Instance is cleared only after the fade, so Show refuses a new panel until this one
            // is gone.
            Destroy(gameObject);
            Instance = null;
        });
    }
}
