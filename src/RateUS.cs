/*
 * Shows a rate-the-app popup in one of two prefab variants and reports its closing through
 * OnCloseCallBack. Cancelling the automatic variant opens the click variant with the same
 * callback, so the callback runs only after that second popup is answered. OK opens the platform
 * rating, runs the callback and closes.
 */
using UnityEngine;
using System;

public class RateUS : SoundView
{
    public enum RateUSType { ByClick, ByAuto }
    /// <summary>
    /// Static, so it holds the type of the most recent ShowRateUS call. The automatic popup's own
    /// cancel sets it to ByClick while opening the replacement.
    /// </summary>
    static RateUSType m_type = RateUSType.ByClick;

    public GameObject btnOk;
    public GameObject btnCancel;
    ViewEffect m_viewEffect;
    /// <summary>
    /// Cleared on the first button press, so a second tap during the close animation is ignored.
    /// </summary>
    bool m_clickEnable = true;
    public static void ShowRateUS(Transform parent,RateUSType type,Action callBack = null)
    {
        m_type = type;
        string resource = type == RateUSType.ByAuto ? "list_rateUS_Auto" : "list_rateUS_Click";
        GameObject go = Instantiate(Resources.Load<GameObject>(resource));
        go.transform.SetParent(parent, false);
        if (callBack != null)
        {
            RateUS view = go.GetComponent<RateUS>();
            view.OnCloseCallBack += callBack;
        }
    }
    protected override void Init()
    {
        base.Init();
        EventTriggerListener.Get(btnCancel).OnDown += delegate (GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
          {
              OnClickCancel();
          };
        EventTriggerListener.Get(btnOk).OnDown += delegate (GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
        { OnClickOk(); };
        m_viewEffect = GetComponent<ViewEffect>();
        m_viewEffect.delayShow(0.1f);

        playOpenSound();
        PopUpManager.Instance.addView(transform);
    }

    void OnDestroy()
    {
        PopUpManager.Instance.removeView(transform);
    }



    void OnClickCancel()
    {
        if (!m_clickEnable)
            return;
        m_clickEnable = false;
        if (m_type == RateUSType.ByAuto)
        {
            ShowRateUS(transform.parent, RateUSType.ByClick, OnCloseCallBack);
        }
        else if (OnCloseCallBack != null)
            OnCloseCallBack();
        close();
       
    }

    void OnClickOk()
    {
        if (!m_clickEnable)
            return;
        m_clickEnable = false;
        PluginManager.Instance.internalSDk.rateUs();
        if (OnCloseCallBack != null)
            OnCloseCallBack();
        close();
       
    }

    public event Action OnCloseCallBack;

    void close()
    {
        playCloseSound();
        m_viewEffect.disAppear();
    }
   
}
