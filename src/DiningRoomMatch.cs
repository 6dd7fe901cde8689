/*
 * Two-stage rub tool for lighting candles. Every drag starts stage one: rubbing the match box
 * tip1RubCount times (20 by default) lights the match and starts the flame particles. In stage two
 * the tool targets the candles, each lit by tip2RubCount rubs (1 by default). Each lit candle
 * disables its collider and plays its particles. When the lit count reaches the candle collider
 * count, the tool returns, is finished and stays disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DiningRoomMatch : RubTool
{
	[Header ("Tip1")]
	public DiningRoomMatchBox matchBox;
	public AudioClip tip1RubSound;
	
	[Header ("Tip2")]
	public Transform candles;
	public Sprite fireMatch;
	public AudioClip tip2RubSound;

    private int m_curTip;
    private int m_candleFireNum;

    public int tip1RubCount = 20;
    public int tip2RubCount = 1;

    protected override void Start()
    {
        base.Start();
        resetOnStart = true;
        m_candleFireNum = 0;
    }

    /// <summary>
    /// Each drag restarts at stage one, so the match must be struck again after release.
    /// </summary>
    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        // Tip1
        InitTip1();

        base.OnDragToolBegin(drag, eventData);
        matchBox.Appear();
    }
    
    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        matchBox.Disappear();
        PlayOrStopParticle(drag.triggerPos, false);

        // Past stage one, releasing drops the candle handler; the next drag begins again from the
        // box.
        if (m_curTip > 0)
        {
            OnRubSuccessEvent -= OnTip2Success;
        }
    }

    private void PlayOrStopParticle(Transform partcleTrans,bool isPlay = true)
    {
        var pars = partcleTrans.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < pars.Length; i++)
        {
            if (isPlay)
            {
                pars[i].Play();
            }
            else
            {
                pars[i].Stop();
            }
        }
    }

	void InitTip1()
    {
        m_curTip = 0;
        rubCount = tip1RubCount;
		collidersContainer = matchBox.transform;
		updateContainer();
		// Removing before adding keeps repeated drags from stacking duplicate handlers.
		OnRubSuccessEvent-= OnTip1Success;
        OnRubSuccessEvent+= OnTip1Success;
		rubSound = tip1RubSound;
	}

	void OnTip1Success(RubTool tool,Collider2D col)
    {
		OnRubSuccessEvent -= OnTip1Success;
		// Flame particles at the match tip.
		PlayOrStopParticle(drag.triggerPos);
		InitTip2();
	}

	void InitTip2()
    {
        m_curTip++;
        rubCount = tip2RubCount;
		collidersContainer = candles;
		updateContainer();
		// The tool now shows the lit-match sprite at its native size.
		tool_default_Image.sprite=fireMatch;
		tool_default_Image.SetNativeSize ();
		showIndicators ();
		OnRubSuccessEvent -= OnTip2Success;
        OnRubSuccessEvent+= OnTip2Success;
		rubSound = tip2RubSound;
	}

	void OnTip2Success(RubTool tool,Collider2D col)
    {
        m_candleFireNum++;

        // The lit candle's collider is disabled, its indicator removed and its particles started.
        col.enabled = false;
        removeIndicator (col.gameObject.name);
		PlayOrStopParticle(col.transform);

        // For example, with three candle colliders the third success finishes the tool.
        if (m_candleFireNum >= colliders.Length)
        {
            OnRubSuccessEvent -= OnTip2Success;
            // Once the return tween ends, Back disables the drag for good.
            tool.drag.OnTweenOverAction += Back;
            PlayOrStopParticle(drag.triggerPos,false);
            drag.triggerPos.GetChild(0).gameObject.SetActive(false);
            matchBox.Disappear();
            tool.drag.BackPosition();
            tool.finishTool();
        }
	}

    private void Back(UGUIDrag drag)
    {
        drag.OnTweenOverAction -= Back;
        drag.enabled = false;
    }
}
