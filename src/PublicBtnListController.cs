using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The screen's common buttons: the quit button and the tool check list. The check list has one
/// child per tool, named by the tool's toolName, whose child "tick" shows when the tool is done.
/// </summary>
public class PublicBtnListController : MonoBehaviour
{
    public GameObject btnQuit;
    public Transform checkList;

    public event Action OnQuit;

    void Start()
    {
        EventTriggerListener.Get(btnQuit).OnDown += delegate (GameObject go, PointerEventData eventData)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button");
            if (OnQuit != null)
                OnQuit();
        };
    }

    public void UpdateCheckList(string toolName, bool done)
    {
        Transform item = checkList.Find(toolName);
        if (item == null)
            return;
        Transform tick = item.Find("tick");
        if (tick != null)
            tick.gameObject.SetActive(done);
        if (done)
            AudioManager.Instance.PlaySoundEffect("UI/pencil");
    }
}
