using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A broken piece that is fixed when it is released with its hit point on its outline (the
/// colliders of collidersContainer, read at Start); OnFixed is raised then.
/// </summary>
public class FixPiece : CollisionTriggerTool
{
    public event Action<FixPiece> OnFixed;

    protected override void Start()
    {
        base.Start();
        updateContainer();
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        bool onOutline = hitColliders().Length > 0;
        base.OnDragToolEnd(drag, eventData);
        if (onOutline && OnFixed != null)
            OnFixed(this);
    }
}
