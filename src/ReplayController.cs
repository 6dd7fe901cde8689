/*
 * A replay button that hides itself when pressed and raises OnClickReplay. showReplayBtn brings it
 * back with a slide-up followed by a looping pulse.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ReplayController : MonoBehaviour
{
    void Start()
    {
        EventTriggerListener.Get(gameObject).OnDown += delegate(GameObject go, PointerEventData eventData)
        { 
            replay();
        };
    }

    public event Action OnClickReplay;
    /// <summary>
    /// The activeSelf check lets only one press through per showing, because the button deactivates
    /// itself right after raising the event and playing its sound.
    /// </summary>
    public void replay()
    {
        if (gameObject.activeSelf)
        {
            if (OnClickReplay != null)
                OnClickReplay();
            AudioManager.Instance.PlaySoundEffect("UI/button36");
            gameObject.SetActive(false);
        }
    }

    private Sequence m_pulse;
    public void showReplayBtn()
    {
        // The pulse of an earlier showing is killed, so only one ever runs.
        m_pulse.Kill();
        gameObject.SetActive(true);
        // The button starts at the screen's bottom-centre height in world space, then tweens its
        // local y to 0 over half a second. The pulse starts only when that slide completes.
        Vector3 p = transform.position;
        p.y = Native2dScreenUtil.GetScreenBottomCenter().y;
        transform.position = p;
        transform.DOLocalMoveY(0f, 0.5f).OnComplete(() =>
        {
            Sequence seq = m_pulse = DOTween.Sequence();
            Tweener tweenIn = transform.DOScale(Vector3.one * 1.1f, 0.3f);
            Tweener tweenOut = transform.DOScale(Vector3.one, 0.3f);
            seq.Append(tweenIn);
            seq.Append(tweenOut);
            // -1 loops the grow/shrink pulse forever, until the next showing kills it.
            seq.SetLoops(-1);
        });
    }
}
