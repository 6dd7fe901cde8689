/*
 * Runs a popcorn-making mini game inside a pop-up. After the view raises OnShowEnd, the machine
 * lid opens and the player drags three tools in a fixed order (bowl, oil, salt) onto the machine.
 * Each drop plays a pour animation, and TweenBack, subscribed to the tool's drag
 * OnTweenOverAction, counts progress and enables the next tool with a finger hint. After the third
 * tool the start button is armed; pressing it closes the lid, runs the machine and calls Finish,
 * which hides the view and raises PopcornFinished. Closing before that stops coroutines and all
 * DOTween tweens and raises PopcornUnfinished.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopcornView : PopView
{
    [Header("MachineContariner")]
    public Animator machine;
    public Collider2D pushTarget;

    [Header("Tool")]
    public CollisionEnterTool popcornBowlTool;
    public CollisionEnterTool oliveOilTool;
    public CollisionEnterTool saltTool;

    public CollisionClickTool startBtn;

    [Header("Button")]
    public GameObject btnClose;

    [Header("Other")]
    public Text compress;
    public ParticleSystem popcornParticle;

    public event System.Action PopcornFinished;
    public event System.Action PopcornUnfinished;

    private FingerTips m_finger;
    /// <summary>
    /// Number of tools poured so far, from 0 to TipCount. It also chooses the pour sound and the
    /// next tool in TweenBack.
    /// </summary>
    private int m_finishTip;
    /// <summary>
    /// Set by Finish; it switches Close to a plain hide.
    /// </summary>
    private bool m_isFinished;

    private const int TipCount = 3;

    protected override void Start()
    {
        base.Start();

        m_finishTip = 0;

        EventTriggerListener.Get(this.btnClose).OnDown += delegate (GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
        {
            this.Close();
        };

        StartCoroutine(DelayInit());
    }

    IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();

        // All tools start locked. OpenLidOfMachine later enables the bowl first.
        this.oliveOilTool.drag.enabled = false;
        this.popcornBowlTool.drag.enabled = false;
        this.saltTool.drag.enabled = false;
        // The lid sequence starts only once the view's show sequence raises OnShowEnd.
        this.OnShowEnd += delegate () {
            StartCoroutine(OpenLidOfMachine());
        };

        this.oliveOilTool.OnEnterZone += this.OnToolEnterZone;
        this.popcornBowlTool.OnEnterZone += this.OnToolEnterZone;
        this.saltTool.OnEnterZone += this.OnToolEnterZone;
    }

    IEnumerator Finish()
    {
        m_isFinished = true;
        // PopcornFinished is raised, and the view destroyed, only after hide completes and
        // OnCloseEnd fires.
        this.OnCloseEnd += delegate () {
            if (this.PopcornFinished != null)
            {
                this.PopcornFinished();
            }
            Destroy(this.gameObject);
        };

        if (m_finger != null)
        {
            Destroy(m_finger.gameObject);
            m_finger = null;
        }

        // The finished state stays on screen for 2 s before hiding.
        yield return new WaitForSeconds(2);
        this.hide();
    }

    private void Close()
    {
        // Once the popcorn is done, closing only hides the view early and Finish's handler raises
        // PopcornFinished.
        if (m_isFinished)
        {
            this.hide();
            return;
        }
        // KillAll stops every DOTween tween, not just this view's, and it runs before hide, so the
        // hide animation itself is not killed.
        StopAllCoroutines();
        DOTween.KillAll();

        this.OnCloseEnd += delegate () {
            if (this.PopcornUnfinished != null)
            {
                this.PopcornUnfinished();
            }
            Destroy(this.gameObject);
        };

        if (m_finger != null)
        {
            Destroy(m_finger.gameObject);
            m_finger = null;
        }

        this.hide();
    }

    #region Lid

    IEnumerator OpenLidOfMachine()
    {
        yield return new WaitForSeconds(1.0f);
        machine.SetTrigger("OpenLid");
        AudioManager.Instance.PlaySoundEffect("Lv5/Open_and_close_door");
        yield return new WaitForSeconds(1.0f);

        // Timeline: 1 s wait, lid opens, 1 s more, then the bowl becomes draggable with a hint
        // from the bowl to the centre of pushTarget.
        this.popcornBowlTool.drag.enabled = true;
        CreateFinger(this.popcornBowlTool.transform.parent, this.popcornBowlTool.transform.position, this.pushTarget.bounds.center);
    }

    IEnumerator CloseLidOfMachine()
    {
        // Timeline after the start press: 1 s, lid closes, 2 s, particles and a looping machine
        // sound for 3 s, then Finish. That is about 6 s before Finish's own 2 s wait.
        yield return new WaitForSeconds(1.0f);
        machine.SetTrigger("CloseLid");
        AudioManager.Instance.PlaySoundEffect("Lv5/Open_and_close_door");
        yield return new WaitForSeconds(2.0f);

        if (this.popcornParticle != null)
        {
            this.popcornParticle.Play();
        }

        // The returned GUID is kept to stop this exact looping sound later.
        var soundId = AudioManager.Instance.PlayMusic("Lv5/Popcorn_maker_running", 1.0f, true, false);
        yield return new WaitForSeconds(3.0f);

        if (this.popcornParticle != null)
        {
            this.popcornParticle.Stop();
        }
        AudioManager.Instance.StopMusicByGUID(soundId);

        StartCoroutine(Finish());
    }

    #endregion


    #region Tools

    private void OnToolEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        // Dragging stops at once so the tool cannot be grabbed mid-pour. m_finger is not set to
        // null, but Unity's overloaded == treats the destroyed hint as null, so the next
        // CreateFinger builds a new one.
        tool.drag.enabled = false;
        if (m_finger != null)
        {
            Destroy(m_finger.gameObject);
        }
        StartCoroutine(DoOnToolEnterZone(tool, col));
    }

    IEnumerator DoOnToolEnterZone(CollisionEnterTool tool, Collider2D col)
    {


        // The optional child "push_particle" supplies pour particles; without it only the sound
        // plays.
        var particleTrans = tool.transform.Find("push_particle");
        ParticleSystem particle = null;
        if (particleTrans != null)
        {
            particle = particleTrans.GetComponent<ParticleSystem>();
        }

        string soundId = null;

        // Any running tween on the tool is killed so it does not fight the pour tweens.
        tool.transform.DOKill();

        // Subscribed once per pour; TweenBack removes itself.
        tool.drag.OnTweenOverAction += TweenBack;


        // Pour: a 0.2 s move onto the collider, a 0.2 s tilt to 75°, then six 0.2 s yoyo legs of
        // 20 local units (about 1.2 s). An even count ends back at the tilted position before
        // BackPosition.
        yield return tool.transform.DOMove(col.transform.position, 0.2f).WaitForCompletion();
        yield return tool.transform.DOLocalRotate(new Vector3(0, 0, 75), 0.2f).OnComplete(delegate () {
            if (particle != null)
            {
                particle.Play();
            }

            string soundName = null;
            // The sound follows progress, not the tool: step 0 plays kernels, 1 plays a water drop
            // and 2 plays a salt shaker.
            switch (this.m_finishTip)
            {
                case 0:
                    soundName = "Lv5/Spill_corn_kernal";
                    break;
                case 1:
                    soundName = "Lv3/water_drop";
                    break;
                case 2:
                    soundName = "Lv5/Salt_shaker";
                    break;
            }
            if (!string.IsNullOrEmpty(soundName))
            {
                // Stored for the completion handler below, which stops this looping sound.
                soundId = AudioManager.Instance.PlayMusic(soundName, 1.0f, true, false);
            }
        }).WaitForCompletion();

        tool.transform.DOLocalMove(tool.transform.localPosition + Vector3.up * 20, 0.2f).SetEase(Ease.Linear).SetLoops(6, LoopType.Yoyo).OnComplete(delegate () {
            tool.drag.BackPosition();
            if (particle != null)
            {
                particle.Stop();
            }

            if (!string.IsNullOrEmpty(soundId))
            {
                AudioManager.Instance.StopMusicByGUID(soundId);
            }
        });


    }

    /// <summary>
    /// Counts one finished tool and updates the counter text. Example: after the bowl returns,
    /// m_finishTip is 1, the text reads "1 / 3", and the oil is enabled with a hint; at 3 the salt
    /// is locked and the start button is armed. A fourth call only prints the error.
    /// </summary>
    private void TweenBack(UGUIDrag drag)
    {
        // Unsubscribing first stops later returns of the same drag from counting again.
        drag.OnTweenOverAction -= TweenBack;
        drag.enabled = false;

        this.m_finishTip++;
        this.compress.text = string.Format("{0} / {1}", m_finishTip, PopcornView.TipCount);

        switch (this.m_finishTip)
        {
            case 1:
                this.popcornBowlTool.drag.enabled = false;

                this.oliveOilTool.drag.enabled = true;
                CreateFinger(this.oliveOilTool.transform.parent, this.oliveOilTool.transform.position, this.pushTarget.bounds.center);

                break;
            case 2:
                this.oliveOilTool.drag.enabled = false;

                this.saltTool.drag.enabled = true;
                CreateFinger(this.saltTool.transform.parent, this.saltTool.transform.position, this.pushTarget.bounds.center);
                break;
            case PopcornView.TipCount:
                this.saltTool.drag.enabled = false;

                BtnInit();
                break;
            default:
                print("PopcornView Tip Err!");
                break;
        }
    }

    #endregion

    #region FingerTip
    private void CreateFinger(Transform parent, Vector3 startPos, Vector3 endPos)
    {
        // An existing hint is reused; otherwise a new one is created under the given parent.
        if (m_finger == null)
        {
            this.m_finger = FingerTips.Create(parent);
        }
        this.m_finger.showTips(startPos, endPos, 1.0f);
    }
    #endregion

    #region Btn

    void BtnInit()
    {
        // The start handler is attached only after all three tools are used, so earlier presses
        // trigger nothing here.
        startBtn.OnPastered += StartBtnClick;

        if (m_finger == null)
        {
            // The salt hint was destroyed when the salt entered the zone, so this normally creates
            // a new hint under the start button. It pulses between full scale and 0.7.
            this.m_finger = FingerTips.Create(startBtn.transform);
        }
        m_finger.showScale(startBtn.transform.position, Vector3.one, Vector3.one*0.7f, 0.3f);
    }

    void StartBtnClick(CollisionClickTool arg1, Collider2D arg2)
    {
        // Unsubscribing and disabling the click tool mean the machine runs only once.
        startBtn.OnPastered -= StartBtnClick;
        arg1.enabled = false;
        AudioManager.Instance.PlaySoundEffect("Lv5/Press_button");

        StartCoroutine(CloseLidOfMachine());
    }

    #endregion
}
