/*
 * A draggable fruit that reports entering a drop zone to OnEnterZone subscribers and then removes
 * its indicators.
 */
using UnityEngine;
using UnityEngine.UI;

public class MilkShaderViewFruit : CollisionEnterTool {

    public event System.Action<MilkShaderViewFruit, Collider2D> OnEnterZone;

    public int toolIndex;

    protected override void enterZone(Collider2D col) {
        if (OnEnterZone != null) {
            OnEnterZone(this, col);
        }
        removeIndicators();
    }

}
