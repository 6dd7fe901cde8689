/*
 * Handles a click on a tool: it runs the base click handling, then raises OnPastered once for each
 * non-null collider in the inherited colliders list. With showEffect on, the raise is delayed
 * until a squash-and-stretch DOTween animation reaches its rest scale. A flag blocks further
 * clicks until that animation has fully ended. ResetStatus re-enables the same colliders.
 */
using DG.Tweening;
using UnityEngine;

public class CollisionClickTool : CollisionTriggerTool
{
    public int toolIndex;
    public bool showEffect = true;

    /// <summary>
    /// False only while the click animation is running; it goes back to true when the X-scale
    /// sequence completes.
    /// </summary>
    private bool m_endAni = true;

    public event System.Action<CollisionClickTool, Collider2D> OnPastered;

    protected override void OnClickTool()
    {
        // Clicks during the animation are dropped entirely, base handling included.
        if (m_endAni == false) return;

        base.OnClickTool();

        if (showEffect)
        {
            // The scale is captured before the tweens start so every step is relative to the
            // resting size. For example, x = 2 goes 1.4, 2.5, 1.8 and then back to 2.
            var localScale = transform.localScale;
            m_endAni = false;
            Sequence seq = DOTween.Sequence();
            seq.Append(transform.DOScaleX(localScale.x * 0.7f, 0.1f));
            seq.Append(transform.DOScaleX(localScale.x * 1.25f, 0.1f));
            seq.Append(transform.DOScaleX(localScale.x * 0.9f, 0.1f));
            // Pasting fires after the first four steps, about 0.35 s after the click.
            seq.Append(transform.DOScaleX(localScale.x * 1f, 0.05f).OnComplete(() =>
            {
                foreach (var col in colliders)
                {
                    if (col != null) pasterOn(col);
                }
            }));

            // This step holds the rest scale for 0.3 s, so a new click is refused until 0.65 s
            // after the previous one.
            seq.Append(transform.DOScaleX(localScale.x * 1f, 0.3f));
            seq.Play().OnComplete(() => { m_endAni = true; });


            // The Y wobble runs in parallel and is only visual; nothing waits on it.
            Sequence seq1 = DOTween.Sequence();
            seq1.Append(transform.DOScaleY(localScale.y * 1.25f, 0.1f));
            seq1.Append(transform.DOScaleY(localScale.y * 0.7f, 0.1f));
            seq1.Append(transform.DOScaleY(localScale.y * 1.1f, 0.1f));
            seq1.Append(transform.DOScaleY(localScale.y * 1f, 0.05f));
            seq1.Play();
        }
        else
        {
            foreach (var col in colliders)
            {
                if (col != null) pasterOn(col);
            }
        }
    }



    /// <summary>
    /// Does nothing when no handler is subscribed.
    /// </summary>
    void pasterOn(Collider2D col)
    {
        if (OnPastered != null)
        {
            OnPastered(this, col);
        }

    }

    public override void ResetStatus()
    {
        base.ResetStatus();
        foreach (var col in colliders)
        {
            if (col != null) col.enabled = true;
        }
    }

}
