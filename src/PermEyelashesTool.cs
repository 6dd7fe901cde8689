using UnityEngine;

/// <summary>
/// The eyelash curler: when it is dragged onto the lashes it goes back home and then finishes.
/// </summary>
public class PermEyelashesTool : CollisionEnterTool
{
    protected override void enterZone(Collider2D col)
    {
        base.enterZone(col);
        SetDragEnable(false);
        drag.OnTweenOverAction += onBack;
        drag.BackPosition();
    }

    void onBack(UGUIDrag d)
    {
        d.OnTweenOverAction -= onBack;
        finishTool();
    }
}
