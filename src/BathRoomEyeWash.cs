/*
 * An eye wash tool that enables all its colliders on Start. It treats an eye collider as live only
 * while that collider's Bone2D slot alpha is above 0, both when showing indicators and when
 * handling zone entry.
 */
using UnityEngine;

public class BathRoomEyeWash : CollisionEnterTool {

    protected override void Start()
    {
        foreach (Collider2D col in colliders)
        {
            if (col == null) continue;
            col.enabled = true;
        }
        base.Start();
    }

    public override void showIndicators()
    {
        foreach (Collider2D col in colliders)
        {
            if (col == null) continue;
            Bone2D.Slot slot = col.GetComponent<Bone2D.Slot>();
            if (slot != null && slot.color.a > 0)
            {
                showIndicator(col);
            }
        }
    }

    protected override void enterZone(Collider2D col)
    {
        Bone2D.Slot slot = col.GetComponent<Bone2D.Slot>();
        if (slot != null && slot.color.a > 0)
        {
            base.enterZone(col);
        }
    }
}
