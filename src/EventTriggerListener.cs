using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Relays pointer presses on its object to OnDown; Get adds it to an object that lacks it.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerDownHandler
{
    public delegate void PointerDelegate(GameObject go, PointerEventData eventData);

    public event PointerDelegate OnDown;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnDown != null)
        {
            OnDown(gameObject, eventData);
        }
    }
}
