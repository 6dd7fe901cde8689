/*
 * Drag tool that reveals an x-ray through a SpriteMask. Starting a drag tweens the mask rect from
 * its current value to maskUseRect in 0.2 s, and the mask collapses to zero when the drag's return
 * tween ends. Holding the tool over any target for hoverTime seconds (2 by default) disables
 * dragging, stops effects, returns the tool and raises OnSuccess about one second later. Moving
 * off a target or releasing early cancels the timer, and hovering off also resets the backdrop to
 * black.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class WardRoomXRayTool : CollisionTriggerTool
{
    public SpriteMask mask;
    public SpriteRenderer xrayBack;
	public Rect maskUseRect;

    [Header("sound")]
    public AudioClip lockSound;

    public float hoverTime = 2f;
	private string m_lockSoundId = string.Empty;

	private Tween maskTweenWidth;
	private Tween maskTweenHeight;
	private Tween maskTweenX;
	private Tween maskTweenY;
    private Tween bkTween;
    private Coroutine m_timeCount;

    /// <summary>
    /// Raised by DelaySuccess after the hold succeeds and the tool has been sent back.
    /// </summary>
    public event Action OnSuccess;

    protected override void Start()
    {
        base.Start();
        // The mask starts empty, so nothing is revealed before dragging.
        mask.maskSize = Rect.zero;
        drag.OnTweenOverAction += delegate(UGUIDrag obj)
        {
            if (maskTweenWidth != null)
                maskTweenWidth.Kill();
            if (maskTweenHeight != null)
                maskTweenHeight.Kill();
            if (maskTweenX != null)
                maskTweenX.Kill();
            if (maskTweenY != null)
                maskTweenY.Kill();
            mask.maskSize = Rect.zero; 
        };
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        // Kills earlier mask tweens so old and new ones don't both drive the rect.
        if (maskTweenWidth != null)
            maskTweenWidth.Kill();
        if (maskTweenHeight != null)
            maskTweenHeight.Kill();
        if (maskTweenX != null)
            maskTweenX.Kill();
        if (maskTweenY != null)
            maskTweenY.Kill();
        // The four Rect parts each get their own 0.2 s tween to maskUseRect.
        maskTweenWidth=DOTween.To(()=> mask.maskSize.width, (v) =>
        {
            mask.maskSize.width = v;
        }, maskUseRect.width, 0.2f);
        maskTweenHeight = DOTween.To(() => mask.maskSize.height, (v) =>
        {
            mask.maskSize.height = v;
        }, maskUseRect.height, 0.2f);
        maskTweenX = DOTween.To(() => mask.maskSize.x, (v) =>
        {
            mask.maskSize.x = v;
        }, maskUseRect.x, 0.2f);
        maskTweenY = DOTween.To(() => mask.maskSize.y, (v) =>
        {
            mask.maskSize.y = v;
        }, maskUseRect.y, 0.2f);
        m_timeCount = null;
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        if (m_timeCount != null)
        {
            StopCoroutine(m_timeCount);
            m_timeCount = null;
        }

        base.OnDragToolEnd(drag, eventData);
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        // While any target is under the tool, the backdrop pulses toward green endlessly, the hold
        // timer starts once, and the lock sound plays.
        if (hoverObjs != null && hoverObjs.Length > 0)
        {
            if (bkTween == null)
            {
                bkTween = xrayBack.DOColor(Color.green, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
            if (m_timeCount == null)
            {
                m_timeCount = StartCoroutine(TimeCount());
            }
            playLockSound();
        }
        base.OnToolHover(hoverObjs);
    }

    protected override void OnToolHoverOut()
    {
        if (bkTween != null)
        {
            bkTween.Kill();
            bkTween = null;
        }

        // Leaving the target cancels the hold, so the full hoverTime must pass in one stretch.
        if (m_timeCount != null)
        {
            StopCoroutine(m_timeCount);
            m_timeCount = null;
        }

        xrayBack.color = Color.black;
        base.OnToolHoverOut();
    }

    /// <summary>
    /// Runs only if neither hover-out nor drag end stopped it first.
    /// </summary>
    IEnumerator TimeCount()
    {
        yield return new WaitForSeconds(hoverTime);
        drag.enabled = false;
        StartCoroutine(DelaySuccess());
    }

    /// <summary>
    /// Stops the pulse, drag sound and indicators. After 0.5 s it resets the backdrop and returns
    /// the tool, and after another 0.5 s it raises OnSuccess.
    /// </summary>
    IEnumerator DelaySuccess()
    {
        if (bkTween != null)
        {
            bkTween.Kill();
            bkTween = null;
        }
        if (dragingToolSound != null && !string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
        }
        removeIndicators();

        yield return new WaitForSeconds(0.5f);
        xrayBack.color = Color.black;
        drag.BackPosition();
        yield return new WaitForSeconds(0.5f);
        if (OnSuccess != null)
            OnSuccess();
        yield break;
    }

	    /// <summary>
	    /// A non-empty ID means the clip is still playing, so hovers in that window don't restart
	    /// it.
	    /// </summary>
	    void playLockSound()
    {
		if (string.IsNullOrEmpty(m_lockSoundId) && lockSound != null)
        {
			m_lockSoundId = AudioManager.Instance.PlayMusic (lockSound, 1f,true);
			StartCoroutine (clearLockSound ());
        }
    }

	/// <summary>
	/// The looping clip is cut after 0.5 s and its ID cleared so the next hover can play it again.
	/// </summary>
	IEnumerator clearLockSound()
	{
		yield return new WaitForSeconds (0.5f);
		if (!m_lockSoundId.Equals (string.Empty)) {
			AudioManager.Instance.StopMusicByGUID (m_lockSoundId);
			m_lockSoundId = string.Empty;
		}
	}
}
