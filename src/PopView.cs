/*
 * Popup base that, on show, jumps its content to the given start point at showStartScale and then
 * tweens it back to its layout position and to scaleTo. An optional preload step runs first. On
 * hide it shrinks the content to zero and deactivates the object. m_isShow makes repeated show or
 * hide calls do nothing until the other one has run.
 */
using UnityEngine;
using DG.Tweening;

public class PopView : BaseLoad
{
	public PreLoadResourcesManager preload;
	public Transform content;
	public float tweenTime = 0.5f;

	public Vector3 showStartScale = Vector3.zero;
	public Vector3 scaleTo = Vector3.one;
	public Vector3 hideStartScale = Vector3.one;

	public event System.Action OnShow;
	public event System.Action OnShowEnd;
	public event System.Action OnClose;
	public event System.Action OnCloseEnd;

	private bool m_isShow = false;
	[HeaderAttribute("sound")]
	public string openSoundPath = "UI/pop_up_open";
	public string closeSoundPath = "UI/pop_up_close";

	public bool isShow
	{
		get 
		{
			return m_isShow;
		}
	}

	protected virtual void Start()
	{
		// A view already active in the scene counts as shown, so its first show call is ignored
		// until hide has run.
		m_isShow = this.gameObject.activeSelf;
	}

	public virtual void show(Vector3 startPos)
	{
		if (m_isShow) {
			return;
		}
		m_isShow = true;
		// With no content assigned, the whole object is animated.
		if (content == null) {
			content = this.transform;
		}
		Vector3 tempPosFrom = startPos;
		tempPosFrom.z = content.position.z;

		// The layout position is captured before the content is moved, so it becomes the tween's
		// target.
		Vector3 tempPositionTo = content.position;

		content.position = tempPosFrom;
		content.localScale = showStartScale;
		gameObject.SetActive (true);
		if (preload != null) {
			// The object is already active, but OnShow, the tweens and the open sound wait until
			// the preload completes.
			preload.StartPreLoad (()=> {
				onShow(startPos, tempPositionTo);
			});
		} else {
			onShow(startPos, tempPositionTo);
		}
	}

	private void onShow(Vector3 startPos, Vector3 endPosition)
	{
		if (OnShow != null) {
			OnShow ();
		}
		content.DOKill ();
		content.DOMove (endPosition, tweenTime);

		content.DOScale (scaleTo, tweenTime).OnComplete (delegate() {
			if (OnShowEnd != null) {
				OnShowEnd ();
			}
		});
		AudioManager.Instance.PlaySoundEffect (openSoundPath);
	}

	public virtual void hide()
	{
		if (!m_isShow) {
			return;
		}
		m_isShow = false;
		if (OnClose != null) {
			OnClose ();
		}

		content.DOKill ();
		//scale to start
		if (content.localScale != hideStartScale) {
			content.DOScale (hideStartScale, 0.2f).OnComplete (delegate () {
				content.DOScale (Vector3.zero, tweenTime).OnComplete (delegate () {
					gameObject.SetActive (false);
					
					if (OnCloseEnd != null) {
						OnCloseEnd ();
					}
				});
			});
		} else {
			content.DOScale (Vector3.zero, tweenTime).OnComplete (delegate () {
				gameObject.SetActive (false);
				
				if (OnCloseEnd != null) {
					OnCloseEnd ();
				}
			});
		}

		// The close sound starts with the animation, not when it ends.
		AudioManager.Instance.PlaySoundEffect (closeSoundPath);
	}
}
