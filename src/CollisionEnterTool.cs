/*
 * Tracks, from one drag move to the next, which target colliders hold the hit point, and treats a
 * collider that newly holds it as an entry; the list is cleared when a drag begins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A tool that raises OnEnterZone when, while dragged, its hit point enters one of its target
/// colliders.
/// </summary>
public class CollisionEnterTool : BaseTool
{
    public event Action<CollisionEnterTool, Collider2D> OnEnterZone;

    private List<Collider2D> m_inside = new List<Collider2D>();

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        m_inside.Clear();
        base.OnDragToolBegin(drag, eventData);
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        Collider2D[] hits = hitColliders();
        // Colliders the hit point has left are dropped, so leaving a zone and coming back raises
        // the entry again.
        m_inside.RemoveAll(col => Array.IndexOf(hits, col) < 0);
        foreach (Collider2D col in hits)
        {
            if (!m_inside.Contains(col))
            {
                m_inside.Add(col);
                enterZone(col);
                // At most one entry is raised per move: if A and B are entered together, A is
                // reported now and B on the next move that still hits it.
                return;
            }
        }
    }

    protected virtual void enterZone(Collider2D col)
    {
        if (OnEnterZone != null)
            OnEnterZone(this, col);
    }
}
