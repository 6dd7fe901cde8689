using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A tool that reports OnToolHover on every drag move over its target colliders and OnToolHoverOut
/// when it leaves them or is released; a press without a drag is OnClickTool.
/// </summary>
public class CollisionTriggerTool : BaseTool
{
    private bool m_hovering;

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        Collider2D[] hits = hitColliders();
        if (hits.Length > 0)
        {
            m_hovering = true;
            OnToolHover(hits);
        }
        else if (m_hovering)
        {
            m_hovering = false;
            OnToolHoverOut();
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        if (m_hovering)
        {
            m_hovering = false;
            OnToolHoverOut();
        }
        base.OnDragToolEnd(drag, eventData);
    }

    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
    }

    protected virtual void OnToolHoverOut()
    {
    }
}
