using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A trigger tool that invokes onHover while it is dragged over its targets.
/// </summary>
public class SpriteCollisionTriggerTool : CollisionTriggerTool
{
    public UnityEvent onHover = new UnityEvent();

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        base.OnToolHover(hoverObjs);
        onHover.Invoke();
    }
}
