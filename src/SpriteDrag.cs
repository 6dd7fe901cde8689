using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a world sprite with the pointer, lifted by dragOffsetZ while dragged; raises OnDragAction
/// on each move and OnEndDragAction on release, passing itself.
/// </summary>
public class SpriteDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Set by the callers (always false); nothing here reads it.
    /// </summary>
    public bool dragCheckUGUI = true;
    public float dragOffsetZ;
    public bool isDragOriginPoint;

    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    private bool m_isDragging;
    private Vector3 m_offset;
    private float m_startZ;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled)
            return;
        m_isDragging = true;
        m_startZ = transform.position.z;
        Vector3 world = screenToWorld(eventData.position);
        m_offset = isDragOriginPoint ? Vector3.zero : transform.position - world;
        moveTo(world);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_isDragging || !enabled)
            return;
        moveTo(screenToWorld(eventData.position));
        if (OnDragAction != null)
            OnDragAction(this);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
            return;
        m_isDragging = false;
        transform.position = new Vector3(transform.position.x, transform.position.y, m_startZ);
        if (OnEndDragAction != null)
            OnEndDragAction(this);
    }

    Vector3 screenToWorld(Vector2 screenPos)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0));
    }

    void moveTo(Vector3 world)
    {
        Vector3 pos = world + m_offset;
        transform.position = new Vector3(pos.x, pos.y, m_startZ + dragOffsetZ);
    }
}
