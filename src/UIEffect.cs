/*
 * Slides a target transform between an entry point and a chosen screen anchor using DOTween. Start
 * resolves the resting point and the entry point once, parks the object at the entry point and,
 * when autoShow is set, calls delayShow. show and disAppear then tween between those two cached
 * points and signal the base class through the start and end hooks. Both rely on Start having run,
 * since the cached points are zero before it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIEffect : Effect
{
    public enum TargetType
    {
        None,
        CURRENT,
        CENTER,
        TOP,
        BOTTOM,
        LEFT,
        RIGHT,
        TOP_LEFT,
        TOP_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_RIGHT
    }
    public enum AppearDirection
    {
        None,
        Left,
        Right,
        Center,
        Up
    }
    public enum DisAppearType
    {
        None,
        AppearPoint,
        OppositeAppearPoint,
    }
    public TargetType targetType;
    public AppearDirection appearDirection;
    public DisAppearType disAppearType = DisAppearType.AppearPoint;
    public Vector2 targetOffset = Vector2.zero;//目标偏移,不包括出现偏移和消失偏移
    public float appearOffset = 1;//屏幕外偏移
    public Ease easeShow = Ease.InBack;
    public float tweenTime = 0.5f;
    public Ease easeDisappear;
    public float tweenTimeDisappear = 0.5f;
    public bool disAppearAffterEffect = true;
    public bool showMoveBackEffect;//显示完成后， 出现一个反弹效果
    /// <summary>
    /// Entry and resting points in world space. They are fixed in Start and are not updated if the
    /// screen or the parent later moves.
    /// </summary>
    Vector3 m_targetPos;
    Vector3 m_appearPos;
    protected Vector3 targetPos { get { return m_targetPos; } }
    protected Vector3 appearPos { get { return m_appearPos; } }
    protected override void Start()
    {
        if (effectTarget == null)
        {
            effectTarget = transform;
        }
        
        m_targetPos = getTargetPosition();
        m_appearPos = getAppearPosition(m_targetPos);
        effectTarget.position = m_appearPos;
        if (autoShow)
        {
            delayShow(delay);
        }
    }

    Vector3 getAppearPosition(Vector3 targetPos)
    {
        // None leaves the entry point on the target, so the object appears there without moving.
        // Center uses the world origin and keeps only z.
        Vector3 appearPos = targetPos;
        switch (appearDirection) {
            case AppearDirection.Left: appearPos.x = targetPos.x - appearOffset; break;
            case AppearDirection.Right: appearPos.x = targetPos.x + appearOffset; break;
            case AppearDirection.Center: appearPos.x = 0; appearPos.y = 0; break;
            case AppearDirection.Up: appearPos.y = targetPos.y + appearOffset; break;
        }
        return appearPos;
    }



    Vector3 getTargetPosition()
    {
        Vector3 targetPos = effectTarget.position;
        switch (targetType)
        {
            case TargetType.CURRENT: targetPos = effectTarget.position; break;
            case TargetType.CENTER: targetPos = Native2dScreenUtil.GetScreenCenter(); break;
            case TargetType.TOP: targetPos = Native2dScreenUtil.GetScreenTopCenter(); break;
            case TargetType.BOTTOM: targetPos = Native2dScreenUtil.GetScreenBottomCenter(); break;
            case TargetType.LEFT: targetPos = Native2dScreenUtil.GetScreenMiddleLeft(); break;
            case TargetType.RIGHT: targetPos = Native2dScreenUtil.GetScreenMiddleRight(); break;
            case TargetType.TOP_LEFT: targetPos = Native2dScreenUtil.GetScreenTopLeft(); break;
            case TargetType.TOP_RIGHT: targetPos = Native2dScreenUtil.GetScreenTopRight(); break;
            case TargetType.BOTTOM_LEFT: targetPos = Native2dScreenUtil.GetScreenBottomLeft(); break;
            case TargetType.BOTTOM_RIGHT: targetPos = Native2dScreenUtil.GetScreenBottomRight(); break;
        }
        // The offset is multiplied by the direct parent's local scale. A targetOffset of (1, 0)
        // under a parent scaled 0.5 moves the target 0.5 units right.
        float scaleX = 1;
        float scaleY = 1;
        if (transform.parent)
        {
            scaleX = transform.parent.localScale.x;
            scaleY = transform.parent.localScale.y;
        }
        targetPos.x += targetOffset.x * scaleX;
        targetPos.y += targetOffset.y * scaleY;
        // z always comes from the current position, so screen anchors never change depth.
        targetPos.z = effectTarget.position.z;
        return targetPos;
    }

    public override void show()
    {
        effectTarget.gameObject.SetActive(true);
        showStart();
        if (showMoveBackEffect)
        {
            // The bounce overshoots the target by a tenth of the travel. With entry (-1, 0) and
            // target (0, 0), dir is (1, 0), giving an overshoot to (0.1, 0) over 0.2 s and a
            // return over 0.1 s. The move lasts tweenTime plus 0.3 s after the delay.
            Vector3 offset = m_targetPos;
            Vector3 dir = m_targetPos - m_appearPos;

            offset = m_targetPos + new Vector3(dir.x * 0.1f, dir.y * 0.1f, 0);

            var sequence = DOTween.Sequence();
            sequence.Append(effectTarget.DOMove(m_targetPos, tweenTime).SetEase(easeShow));
            sequence.Append(effectTarget.DOMove(offset, 0.2f));
            sequence.Append(effectTarget.DOMove(m_targetPos, 0.1f));
            // showEnd runs only after the whole sequence, bounce included, has finished.
            sequence.SetDelay(delay).Play().OnComplete(() =>
            {
                showEnd();
            });
        }
        else
        {
            effectTarget.DOMove(m_targetPos, tweenTime)
                .SetEase(easeShow)
                .SetDelay(delay)
                .OnComplete(() =>
                {
                    showEnd();
                });
        }
    }

    public override void disAppear()
    {
        disAppearStart();
        Vector3 disAppearPos = getDisAppearPosition(m_appearPos, m_targetPos);

        effectTarget.DOMove(disAppearPos, tweenTimeDisappear)
            .SetEase(easeDisappear)
            .OnComplete(() => {
                disAppearEnd();
                // When false, the object stays active at the end point.
                if (disAppearAffterEffect)
                {
                    effectTarget.gameObject.SetActive(false);
                }
            });
    }

    Vector3 getDisAppearPosition(Vector3 appearPos, Vector3 targetPos)
    {
        // With None, the exit point is the current position, so the tween only waits
        // tweenTimeDisappear before the end hooks run.
        Vector3 disAppearPos = effectTarget.position;
        switch (disAppearType) {
            case DisAppearType.AppearPoint: disAppearPos = appearPos; break;
            case DisAppearType.OppositeAppearPoint:
                // Continues past the target by the same travel. Entry (-1, 0) and target (0, 0)
                // exit at (1, 0).
                Vector3 appearDir = targetPos - appearPos;
                disAppearPos = targetPos + appearDir; break;
        }
        return disAppearPos;
    }
}
