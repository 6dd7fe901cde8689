using System;
using UnityEngine;

/// <summary>
/// Sits on the root of a second-tools bar: its select button stays hidden until showSelectBtn, and
/// pressing it hides it again and raises OnSelectItem.
/// </summary>
public class ToolsImageLoader : MonoBehaviour
{
    public GameObject selectBtn;

    public event Action OnSelectItem;

    void Awake()
    {
        selectBtn.SetActive(false);
        EventTriggerListener.Get(selectBtn).OnDown += (go, eventData) =>
        {
            selectBtn.SetActive(false);
            if (OnSelectItem != null)
                OnSelectItem();
        };
    }

    public void showSelectBtn()
    {
        selectBtn.SetActive(true);
    }
}
