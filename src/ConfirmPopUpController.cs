/*
 * Builds the dialog in code as bare children with no layout, wires both buttons to answer through
 * EventTriggerListener, and plays the open and close sounds. A single stored callback guards the
 * answer, so only the first press counts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A yes/no dialog over the top canvas. It answers once, through the callback given to Show,
/// and closes. The buttons respond on pointer down, like the game's other buttons.
/// </summary>
public class ConfirmPopUpController : MonoBehaviour
{
    public Text message;
    public GameObject btnYes;
    public GameObject btnNo;

    private Action<bool> m_callBack;

    public static ConfirmPopUpController CreateAlert()
    {
        GameObject go = new GameObject("ConfirmPopUp");
        GameObject topCanvas = GameObject.Find("TopCanvas");
        if (topCanvas != null)
        {
            go.transform.SetParent(topCanvas.transform, false);
        }
        go.transform.SetAsLastSibling();
        go.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);

        ConfirmPopUpController alert = go.AddComponent<ConfirmPopUpController>();
        alert.message = createChild(go.transform, "message").AddComponent<Text>();
        alert.btnYes = createChild(go.transform, "btnYes");
        alert.btnYes.AddComponent<Image>();
        alert.btnNo = createChild(go.transform, "btnNo");
        alert.btnNo.AddComponent<Image>();
        return alert;
    }

    static GameObject createChild(Transform parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent, false);
        return child;
    }

    public void Show(string msg, Action<bool> callBack)
    {
        message.text = msg;
        m_callBack = callBack;
        // Listeners are added on every Show call, but answer ignores any press after the callback
        // has been cleared.
        EventTriggerListener.Get(btnYes).OnDown += (go, eventData) => answer(true);
        EventTriggerListener.Get(btnNo).OnDown += (go, eventData) => answer(false);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
    }

    void answer(bool result)
    {
        if (m_callBack == null)
        {
            return;
        }
        // The callback is cleared before it is invoked, so a press made during the callback
        // returns early; the object is destroyed only after the callback has run.
        Action<bool> callBack = m_callBack;
        m_callBack = null;
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        callBack(result);
        Destroy(gameObject);
    }
}
