using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the show/disappear effects. With autoShow the effect shows itself delay seconds after
/// Start. The base effect is instant; subclasses animate and call showStart/showEnd and
/// disAppearStart/disAppearEnd, which raise the matching events.
/// </summary>
public class Effect : MonoBehaviour
{
    public Transform effectTarget;
    public bool autoShow = true;
    public float delay = 0;

    public event Action OnShowStart;
    public event Action OnShowEnd;
    public event Action OnDisAppearStart;
    public event Action OnDisAppearEnd;

    protected virtual void Start()
    {
        if (autoShow)
        {
            delayShow(delay);
        }
    }

    public void delayShow(float seconds)
    {
        StartCoroutine(showAfter(seconds));
    }

    IEnumerator showAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        show();
    }

    public virtual void show()
    {
        showStart();
        showEnd();
    }

    public virtual void disAppear()
    {
        disAppearStart();
        disAppearEnd();
    }

    protected void showStart()
    {
        if (OnShowStart != null)
        {
            OnShowStart();
        }
    }

    protected void showEnd()
    {
        if (OnShowEnd != null)
        {
            OnShowEnd();
        }
    }

    protected void disAppearStart()
    {
        if (OnDisAppearStart != null)
        {
            OnDisAppearStart();
        }
    }

    protected void disAppearEnd()
    {
        if (OnDisAppearEnd != null)
        {
            OnDisAppearEnd();
        }
    }
}
