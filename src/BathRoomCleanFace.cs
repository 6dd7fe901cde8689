/*
 * Rubbing tool that wipes marks off a face. Each rub step lowers the touched Slot's alpha
 * according to how much rubbing it still needs, and a finished collider hides its Slot and is
 * switched off. A counter tracks finished colliders; when it reaches the collider array length,
 * the tool returns home and finishTool runs. ResetStatus restores the colliders, the alpha and the
 * counter.
 */
using Bone2D;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BathRoomCleanFace : RubTool
{
    private int m_spriteCleanedCount;

    protected override void Start()
    {
        base.Start();

        UpdateColsStartDrag = false;

        foreach (var item in colliders)
        {
            if (item != null)
            {
                // getCount is called once for each non-null collider here, and its return value is
                // not kept.
                getCount(item.name);
            }
        }
    }

    public override void showIndicators()
    {
        foreach (var item in colliders)
        {
            // Only colliders still below rubCount get a hint indicator.
            if (item != null && rubedCountDic[item.name] < rubCount)
                showIndicator(item);
        }
    }

    protected override void OnRub(Collider2D col)
    {
        base.OnRub(col);

        var slot = col.transform.GetComponent<Slot>();
        if (slot != null && rubedCountDic[col.name] < rubCount)
        {
            // The float casts avoid integer division. For example, with rubCount 4 and a count of
            // 1, alpha is (4 - 1) / 4 = 0.75, so the slot fades as the count rises.
            float alpha = (float)(rubCount - getCount(col.name)) / (float)rubCount;
            slot.color = new Color(slot.color.r,
                                   slot.color.g,
                                   slot.color.b,
                                   alpha);
        }
    }

    protected override void OnRubEnd(Collider2D col)
    {
        base.OnRubEnd(col);

        // Turning the collider off keeps a finished area from being rubbed or counted again.
        col.enabled = false;
        m_spriteCleanedCount++;

        var slot = col.transform.GetComponent<Slot>();
        slot.color = new Color(slot.color.r,
                               slot.color.g,
                               slot.color.b,
                               0f);

        if (m_spriteCleanedCount == colliders.Length)
        {
            SetDragEnable(false);
            // The callback is attached before BackPosition starts the return tween, so finishTool
            // runs once the tool is back in place.
            drag.OnTweenOverAction += (UGUIDrag obj) =>
            {
                finishTool();
            };
            drag.BackPosition();
        }
    }

    public override void ResetStatus()
    {
        base.ResetStatus();
        m_spriteCleanedCount = 0; 
        foreach(var item in colliders)
        {
            if (item == null)
                continue;
            item.enabled = true;
            var slot = item.transform.GetComponent<Slot>();
            if (slot != null)
            {
                slot.color = new Color(slot.color.r,
                                       slot.color.g,
                                       slot.color.b,
                                       1);
            }
        }
    }
}
