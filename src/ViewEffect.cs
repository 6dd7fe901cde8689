/*
 * Adapts UIEffect for popup views: the view drops in from 9 units above, eases into place with an
 * overshoot, and a dim mask fades to half opacity. Closing fades the mask, shrinks the view to
 * nothing and destroys its GameObject.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ViewEffect : UIEffect
{
    public Image mask;

    /// <summary>
    /// Awake runs before Start, so these values replace any set in the Inspector and are in place
    /// when UIEffect.Start computes the entry point.
    /// </summary>
    private void Awake()
    {
        autoShow = false;
        disAppearAffterEffect = false;
        appearDirection = AppearDirection.Up;
        targetType = TargetType.CURRENT;
        appearOffset = 9;
        tweenTime = 0.8f;
    }
    protected override void Start()
    {
        base.Start();
        if(mask != null)
        {
            Color c = mask.color;
            c.a = 0;
            mask.color = c;
        }
    }

    public override void show()
    {
        if (mask != null)
        {
            mask.DOFade(0.5f, 0.25f);
        }
        effectTarget.DOLocalMove(targetPos, tweenTime)
            .SetEase(Ease.OutBack)
            .SetDelay(delay)
            .OnStart(() =>
            {
                showStart();
            })
            .OnComplete(() =>
            {
                showEnd();
            }
            );
    }

    public override void disAppear()
    {
        disAppearStart();
        if (mask != null)
        {
            mask.DOFade(0, 0.25f);
        }
        effectTarget.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            disAppearEnd();
            Destroy(gameObject);
        });
    }
}
