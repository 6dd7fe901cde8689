/*
 * Tracks pointer drags on a UI element that requires a CanvasGroup: OnDrag sets a flag, OnEndDrag
 * clears it, and OnPointerClick returns early while the flag is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasGroup))]
public class BookButtonEvent : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerClickHandler, IPointerDownHandler
{
    /// <summary>
    /// True from the first OnDrag until OnEndDrag; nothing else resets it.
    /// </summary>
    private bool _draged = false;

	// Use this for initialization
	void Start ()
    {
		
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        
    }

    public void OnDrag(PointerEventData eventData)
    {
        _draged = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _draged = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_draged)
            return;
        
    }
}
