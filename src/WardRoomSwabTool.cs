/*
 * A rub tool for swabbing wounds. Dragging it zooms and shifts the scene, and particles play while
 * it hovers rub targets. Each target fades as it is rubbed, and a sound plays on the first and
 * third newly rubbed target. When every collider has finished, the drag returns the tool to its
 * start and only then calls finishTool.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class WardRoomSwabTool : RubTool
{
    public ParticleSystem rubParticle;
    public Transform scene;

    /// <summary>
    /// Number of colliders whose rubbing has ended; compared with colliders.Length.
    /// </summary>
    private int m_finshNum;
    /// <summary>
    /// Size of rubedCountDic before base.OnToolHover runs, so OnRub can tell whether a new target
    /// was added.
    /// </summary>
    private int m_preDicCount;

    protected override void Start()
    {
        base.Start();

        m_finshNum = 0;
        m_preDicCount = 0;

        OnFinished += (tool) =>
        {
            scene.DOKill();
            scene.DOScale(Vector3.one, 0.3f);

            rubParticle.Stop();
        };

        IsShowToolTips = false;
    }

    protected override void OnDragToolBegin(UGUIDrag drag,PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        scene.DOKill();
        // Zooms to 1.2 and shifts x by 0.3 over 0.3 s. Indicators appear only after the zoom
        // completes. DOKill first keeps tweens from competing.
        scene.DOLocalMoveX(0.3f, 0.3f);
        scene.DOScale(Vector3.one*1.2f, 0.3f).OnComplete(()=> {
            showIndicators();
        });
    }

    protected override void OnDragToolEnd(UGUIDrag drag,PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        scene.DOKill();
        scene.DOLocalMoveX(0, 0.3f);
        scene.DOScale(Vector3.one, 0.3f);

        if (rubParticle.isPlaying)
        {
            rubParticle.Stop();
        }
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        m_preDicCount = rubedCountDic.Count;

        base.OnToolHover(hoverObjs);

        if (!rubParticle.isPlaying)
        {
            rubParticle.Play();
        }
    }

    protected override void OnToolHoverOut()
    {
        base.OnToolHoverOut();

        if (rubParticle.isPlaying)
        {
            rubParticle.Stop();
        }
    }

    protected override void OnRub(Collider2D col)
    {
        base.OnRub(col);

        SpriteRenderer sr = col.GetComponent<SpriteRenderer>();
        // Alpha is 1 − count / rubCount. For example, with a rubCount of 10, a count of 4 gives
        // alpha 0.6, and the target becomes invisible when the count reaches rubCount.
        sr.color = new Color(1, 1, 1, 1 - ((float)getCount(col.gameObject.name) / rubCount));

        // sound
        if (rubedCountDic.Count > m_preDicCount)
        {
            if (rubedCountDic.Count == 1)
            {
                AudioManager.Instance.PlaySoundEffect("Lv1/ouch", 1, 0);
            }
            else if (rubedCountDic.Count == 3)
            {
                AudioManager.Instance.PlaySoundEffect("Lv1/ItHurts", 1, 0);
            }
        }
    }

    protected override void OnRubEnd(Collider2D col)
    {
        base.OnRubEnd(col);

        // Disabling the collider keeps a finished target from being rubbed again.
        col.enabled = false;

        if (rubParticle.isPlaying)
        {
            rubParticle.Stop();
        }

        m_finshNum++;

        if(m_finshNum == colliders.Length)
        {
            scene.DOKill();
            scene.DOLocalMoveX(0, 0.3f);
            scene.DOScale(Vector3.one, 0.3f);

            // finishTool is delayed until the drag's return tween has ended.
            drag.OnTweenOverAction += (obj) =>
            {
                finishTool();
            };
            
            drag.BackPosition();
        }
    }
}
