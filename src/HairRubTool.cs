/*
 * A rub tool that raises OnRubEvent on every rubEventTriggerInterval-th rub, stopping once the
 * count passes rubCount. The counter is reset in Start and in ResetStatus.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HairRubTool : RubTool
{
    private int triger;

    [Header("HairRub")]
    public int rubEventTriggerInterval = 20;
    public event System.Action<HairRubTool,Collider2D> OnRubEvent;

	protected override void Start ()
	{
        base.Start();
        triger = 0;	
	}

	public override void ResetStatus()
	{
        base.ResetStatus();
        triger = 0;
	}

    protected override void OnRub(Collider2D col)
    {
        triger++;
        // With an interval of 20 and rubCount 100, events fire on rubs 20, 40, 60, 80 and 100, and
        // none after that.
        if (triger > rubCount || triger%rubEventTriggerInterval!=0) return;
        if (OnRubEvent != null)
        {
            OnRubEvent(this, col);
        }

    }

}
