/*
 * Effect that hides its object at zero scale on Start and, when shown, plays one of three DOTween
 * scale animations chosen by scaleType.
 */
using UnityEngine;
using DG.Tweening;

public class ScaleEffect : Effect
{
	public enum ScaleType
	{
		None,
		Enter,
		Loop,
		EnterAndLoop
	}
    public ScaleType scaleType;
	public float scaleFrom = 0;
	public float tweenTime = 0.5f;
	public float scaleTo = 1.0f;

	/// <summary>
	/// Zero scale keeps the object invisible until show runs, either from delayShow when autoShow
	/// is set or from a caller.
	/// </summary>
	protected override void Start()
	{
		transform.localScale = Vector3.zero;

		if (autoShow) {
			delayShow (delay);
		}
	}
    
	/// <summary>
	/// With ScaleType.None nothing runs, so the object stays at zero scale.
	/// </summary>
	public override void show()
	{
        if (scaleType == ScaleType.Enter)
        {
            ScaleEnter();
        }
		else if(scaleType == ScaleType.Loop)
		{
			ScaleLoop ();
		}
		else if(scaleType == ScaleType.EnterAndLoop)
		{
			ScaleEnterAndLoop ();
		}
    }
	private void ScaleEnter()
	{
		transform.localScale = Vector3.one * scaleFrom;
		transform.DOScale (Vector3.one * scaleTo, tweenTime);
	}
	private void ScaleLoop()
	{
		transform.localScale = Vector3.one * scaleFrom;
		// A loop count of -1 repeats forever, swinging between scaleFrom and scaleTo each
		// tweenTime.
		transform.DOScale(Vector3.one * scaleTo, tweenTime).SetLoops(-1 , LoopType.Yoyo);
	}
	private void ScaleEnterAndLoop()
	{
		// This first tweens from the current scale to scaleFrom; starting from zero with scaleFrom
		// 0, that phase is just a tweenTime pause before the loop.
		transform.DOScale (Vector3.one * scaleFrom, tweenTime).OnComplete(delegate() {
			transform.DOScale(Vector3.one * scaleTo, tweenTime).SetLoops(-1 , LoopType.Yoyo);
		});
	}
}
