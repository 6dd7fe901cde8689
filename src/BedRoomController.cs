/*
 * Runs a makeup level in which five drag tools style an NPC, after preloading resources and
 * showing the level's story book. InitLevel wires each tool's events. Eyeshadow and lipstick play
 * a rubbing tween and then open a popup whose OnClose copies the chosen style onto the NPC and
 * finishes the tool. Eyelash opens a popup at once, and blusher opens a second tool bar once the
 * tool is back home; the eyelash popup's finish event opens a second bar too. The NPC colliders
 * are off while a popup is open, and onToolDone counts distinct finished tools until the level
 * ends.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class BedRoomController : UIController
{

    protected override void Start()
    {
        // The story book for the current level is shown only from the preload completion callback,
        // so it never opens before resources are loaded.
        PreLoadResourcesManager.Instance.StartPreLoad(delegate
        {
            this.showBook(GameData.Instance.CurrentLevelId, "Lv4/lv4story", 9.5f, 1f);
        });
    }

    protected override void InitLevel()
    {
        base.InitLevel();

        // comb tool set
        combTool.OnRubEvent += delegate (HairRubTool tool, Collider2D col)
        {
            // Clearing both sounds on the first rub means later drags and clicks of the comb play
            // no sound.
            tool.startDragSound = null;
            tool.clickToolSound = null;

            // Every rub event fires the NPC's hair-change animator trigger, not just the first
            // one.
            npc.ChangeHairType();

            if (combParticle != null)
            {
                combParticle.Play();
            }
        };

        combTool.OnRubSuccessEvent += delegate (RubTool tool, Collider2D clickCollider)
        {
            // The handler is added before BackPosition so it is in place when the return tween
            // ends; it then disables the drag, and the comb cannot be picked up again.
            tool.finishTool();

            tool.drag.OnTweenOverAction += delegate (UGUIDrag drag)
            {
                drag.enabled = false;
            };

            tool.drag.BackPosition();
        };

        combTool.OnFinished += delegate (BaseTool obj)
        {
        };


        // eye rouge tool set
        eyeShadowTool.OnEnterZone += OnEyeSuccess;
        // The eyeshadow particles use the eyelash renderer's position, the same spot as the
        // eyelash tool.
        eyeShadowTool.OnFinished += delegate (BaseTool obj)
        {
            // show tools particles effect
            var pos = npc.eyeLash.transform.position;
            showToolParticles(pos);
        };


        // lipstick tool set
        lipStickTool.OnEnterZone += OnLipSuccess;
        lipStickTool.OnFinished += delegate (BaseTool obj)
        {
            // show tools particles effect
            var pos = npc.mouthContainer.position;
            showToolParticles(pos);
        };

        // blusher tool set
        blusherTool.OnEnterZone += OnBlusherSuccess;
        blusherTool.OnFinished += delegate (BaseTool obj)
        {
            // show tools particles effect
            var pos = npc.blusherContainer.transform.position;
            showToolParticles(pos);
        };

        // eyelash tool set
        eyelashTool.OnEnterZone += OnEyeLashEnter;
        eyelashTool.OnFinished += delegate (BaseTool obj)
        {
            // show tools particles effect
            var pos = npc.eyeLash.transform.position;
            showToolParticles(pos);
        };
    }

    #region UI Proterty

    /// <summary>
    /// The four CollisionEnterTool fields are handled through OnEnterZone; the comb is a
    /// HairRubTool and uses rub events instead.
    /// </summary>
    [Header("tools")]
    public HairRubTool combTool;
    public CollisionEnterTool eyeShadowTool;
    public CollisionEnterTool lipStickTool;
    public CollisionEnterTool blusherTool;
    public CollisionEnterTool eyelashTool;
    [Header("NPC")]
    public BedRoomNPC npc;
    public UIEffect characterEffect;
    public SecondTools secondTools;
    [Header("Other")]
    public ParticleSystem combParticle;

    #endregion

    #region Start game functions

    // start game function
    override public void StartGame()
    {
        // base.StartGame runs only after the character effect reports OnShowEnd, so gameplay
        // starts once the intro effect is over; each call adds another handler.
        characterEffect.gameObject.SetActive(true);
        characterEffect.OnShowEnd += delegate
        {
            base.StartGame();
        };
        characterEffect.show();
    }

    #endregion  

    #region Eyeshadow Functions

    void SetNPCCollider(bool enabled)
    {
        npc.SetColliderEnable(enabled);
    }

    /// <summary>
    /// Waits, then finishes the tool if it still exists; Unity's overloaded null check also covers
    /// a destroyed tool.
    /// </summary>
    IEnumerator delayFinish(BaseTool tool , float delay)
    {
        yield return new WaitForSeconds(delay);
        if (tool != null) {
            tool.finishTool();
        }
    }

    const string m_blusherPath = "Level4/Prop/Blusher/blusher_";
    /// <summary>
    /// Ignores tools that are not in any group of toolsList, and tools already marked finished, so
    /// each distinct tool counts once. For example, with toolsTotalCount 5 the fifth distinct tool
    /// plays the closing line and ends the level after 3 seconds.
    /// </summary>
    protected override void onToolDone(BaseTool tool)
    {
        // check if tool is child of "toolsList"
        var isMyTool = false;
        foreach (var toolGroup in toolsList) {
            for (int i = 0; i < toolGroup.Length; i++) {
                if (toolGroup[i] == tool) {
                    isMyTool = true;
                    // This break leaves only the inner loop; the outer loop keeps scanning the
                    // remaining groups, which does not change the result.
                    break;
                }
            }
        }


        if (!isMyTool)
        {
            return;
        }

        var toolName = tool.toolName;
        if (isToolFinished(toolName))
        {
            return;
        }

        Debug.Log("toolDone-------------------->" + toolName);
        toolsFinishedDic[toolName] = true;
        toolsFinishedCount++;
        Debug.Log(toolsFinishedCount + " / " + toolsTotalCount);

        // UpdateheckList
        publicBtnListController.UpdateCheckList(toolName, true);

        // final finish all tools
        if (toolsFinishedCount == toolsTotalCount)
        {
            AudioManager.Instance.PlaySoundEffect("Lv4/haley7", 1f, 0f);
            delayLevelDone(3f);
        }
    }

    void OnEyeSuccess(CollisionEnterTool tool , Collider2D col)
    {

        Indicators.Instance.removeIndicators();
        // The drag is disabled so the player cannot grab the tool while the tween moves it.
        tool.drag.enabled = false;

        // The drop position is captured before the tween so the popup opens from where the tool
        // was released.
        var startPos = tool.transform.position;


        var sequence = DOTween.Sequence();
        // Moves the tool to 0.1 units below the collider's centre in 0.2 s, then swings it 0.5
        // units right and back; 4 yoyo loops of 0.5 s make two round trips, 2.2 s in all.
        sequence.Append(tool.transform.DOMove(col.bounds.center + Vector3.down * 0.1f, 0.2f).SetEase(Ease.Linear));
        sequence.Append(tool.transform.DOMove(col.bounds.center + Vector3.down * 0.1f + Vector3.right * 0.5f , 0.5f).SetEase(Ease.Linear).SetLoops(4 , LoopType.Yoyo));
        sequence.OnComplete(() =>
        {
            tool.drag.BackPosition();
            ShowEyeShadowView(startPos);
        });
        sequence.Play();
    }

    /// <summary>
    /// Instantiates the popup prefab from Resources under uiCanvas, with worldPositionStays false
    /// so its own layout is kept.
    /// </summary>
    void ShowEyeShadowView(Vector3 startPos)
    {
        const string url = "PopView/EyeView";
        var popView = (GameObject)Instantiate(Resources.Load<GameObject>(url));
        popView.transform.SetParent(uiCanvas, false);
        var eyeShadowView = popView.transform.GetComponent<EyeStyleView>();

        // On close the chosen style goes onto the NPC, the NPC colliders come back and the
        // eyeshadow tool is finished; the object itself is destroyed only at OnCloseEnd.
        eyeShadowView.OnClose += (obj) =>
        {
            RefreshEyeShadowStyle(obj);

            // set npc draging flag to true
            SetNPCCollider(true);

            // finish tool
            eyeShadowTool.finishTool();
        };
        eyeShadowView.OnCloseEnd += () =>
        {
            Destroy(eyeShadowView.gameObject);
        };

        // NPC colliders are turned off before the popup shows, so taps cannot reach the face
        // behind it.
        SetNPCCollider(false);
        eyeShadowView.show(startPos, npc.eyeShadowMsg.eyelashIndex);
    }

    // reset eyeshadow :
    void RefreshEyeShadowStyle(EyeStyleView esv)
    {
        npc.SetEyeStyle(esv);
    }

    #endregion

    #region 口红

    void OnLipSuccess(CollisionEnterTool tool , Collider2D col)
    {
        Indicators.Instance.removeIndicators();
        tool.drag.enabled = false;

        var startPos = tool.transform.position;

        var sequence = DOTween.Sequence();
        // Same rubbing pattern as the eyeshadow, but 0.5 units below the collider centre.
        sequence.Append(tool.transform.DOMove(col.bounds.center + Vector3.down * 0.5f, 0.2f).SetEase(Ease.Linear));
        sequence.Append(tool.transform.DOMove(col.bounds.center + Vector3.down * 0.5f + Vector3.right * 0.5f , 0.5f).SetEase(Ease.Linear).SetLoops(4, LoopType.Yoyo));
        sequence.OnComplete(() =>
        {
            tool.drag.BackPosition();
            ShowLipShadowView(startPos);
        });
        sequence.Play();
    }

    void ShowLipShadowView(Vector3 startPos)
    {
        const string url = "PopView/LipGlossView";
        var popView = (GameObject)Instantiate(Resources.Load<GameObject>(url));
        popView.transform.SetParent(uiCanvas, false);
        var eyeShadowView = popView.transform.GetComponent<LipGlossView>();

        eyeShadowView.OnClose += (obj) =>
        {
            RefreshLipStick(obj);

            // set npc draging flag to true
            SetNPCCollider(true);

            // finish tool
            lipStickTool.finishTool();
        };
        eyeShadowView.OnCloseEnd += () =>
        {
            Destroy(eyeShadowView.gameObject);
        };

        SetNPCCollider(false);
        eyeShadowView.show(startPos);
    }

    // reset lipstick :
    void RefreshLipStick(LipGlossView lgv)
    {
        npc.SetMouth(lgv);
    }
    #endregion

    #region 腮红

    void OnBlusherSuccess(CollisionEnterTool tool , Collider2D col)
    {
        Indicators.Instance.removeIndicators();
        tool.drag.enabled = false;


        var sequence = DOTween.Sequence();
        // The first move goes 0.5 right and 0.5 down from the centre; the loop then moves the tool
        // vertically between 0.5 and 0.2 units down, for 4 yoyo loops.
        sequence.Append(tool.transform.DOMove(col.bounds.center + Vector3.down * 0.5f + Vector3.right * 0.5f, 0.2f).SetEase(Ease.Linear));
        sequence.Append(tool.transform.DOMove(col.bounds.center + Vector3.down * 0.2f + Vector3.right * 0.5f , 0.5f).SetEase(Ease.Linear).SetLoops(4, LoopType.Yoyo));
        sequence.OnComplete(() =>
        {
            // The second bar is hooked to the end of the return tween, so it appears only once the
            // tool is back home; the drag stays disabled.
            tool.drag.OnTweenOverAction += ShowBlusherSecondBar;
            tool.drag.BackPosition();
        });
        sequence.Play();


    }

    void ShowBlusherSecondBar(UGUIDrag drag)
    {
        // The handler removes itself first, so later returns of the same drag do not open the bar
        // again.
        drag.OnTweenOverAction -= ShowBlusherSecondBar;
        toolsPlate.HideTools(0);

        ShowBlusherBar();
    }

    /// <summary>
    /// Each click tool's index becomes the blusher style it applies: the third tool, i = 2, calls
    /// SetBlusher(2). Pasting is aimed at the NPC blusher renderer, and each tool is locked behind
    /// the Tools shop type.
    /// </summary>
    void ShowBlusherBar()
    {
        string url = "SecondTool/BlusherTools";
        var t = secondTools.loadSecondTools(url);

        var loader = t.GetComponent<ToolsImageLoader>();
        loader.OnSelectItem += OnSelectBlusherPaster;

        var clickTools = t.GetComponentsInChildren<CollisionClickTool>();


        for (int i = 0; i < clickTools.Length; i++)
        {
            var tool = clickTools[i];
            tool.collidersContainer = npc.blusherContainer.transform;
            tool.updateContainer();
            tool.toolIndex = i;
            tool.OnPastered += ChangeBlusher;
            tool.lockTool(MiniShopController.ShopType.Tools);
        }

        // Reset so the first paste on this bar always plays a praise line.
        m_SoundTrigger = 0;
        secondTools.popTools();
    }

    int m_SoundTrigger = 0;
    /// <summary>
    /// Shared by the blusher and eyelash bars. The counter is tested before it is incremented, so
    /// praise plays on the 1st, 4th, 7th paste and so on; Random.Range with int bounds picks index
    /// 0 to 2.
    /// </summary>
    void ChangeBlusher(CollisionClickTool tool , Collider2D col)
    {
        var loader = secondTools.GetComponentInChildren<ToolsImageLoader>();

        if (loader != null) {
            loader.showSelectBtn();
        }

        npc.SetBlusher(tool.toolIndex);

        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);

        if (m_SoundTrigger % 3 == 0)
        {
            var soundUrls = new string[] { "UI/amazing", "UI/perfect", "UI/stunning" };
            var sfxType = UnityEngine.Random.Range(0, soundUrls.Length);
            var soundUrl = soundUrls[sfxType];
            AudioManager.Instance.PlaySoundEffect(soundUrl, 1f, 0f);
        }

        m_SoundTrigger++;
    }

    /// <summary>
    /// Runs when the player confirms a choice. It swaps the bars back, re-enables the blusher
    /// tool's colliders and finishes it one second later.
    /// </summary>
    void OnSelectBlusherPaster()
    {
        toolsPlate.PopTools();
        secondTools.hideTools(0);

        var cols = blusherTool.GetComponentsInChildren<Collider2D>();
        foreach (var col in cols) { col.enabled = true; }

        StartCoroutine(delayFinish(blusherTool, 1));
    }
    #endregion

    #region 睫毛

    /// <summary>
    /// Unlike eyeshadow and lipstick there is no rubbing tween; the popup opens from the tool's
    /// current position before the tool is sent home.
    /// </summary>
    void OnEyeLashEnter(CollisionEnterTool tool , Collider2D col)
    {
        Indicators.Instance.removeIndicators();
        tool.drag.enabled = false;

        ShowEyeLashView(tool.transform.position);

        tool.drag.BackPosition();

    }

    void ShowEyeLashView(Vector3 startPos)
    {
        const string url = "PopView/EyeLashView";
        var popView = (GameObject)Instantiate(Resources.Load<GameObject>(url));
        popView.transform.SetParent(uiCanvas, false);
        var eyeLashView = popView.transform.GetComponent<EyeLashView>();

        // OnClose only restores the NPC colliders; the eyelash tool is finished later, when a
        // style is confirmed on the second bar.
        eyeLashView.EyeLashFinished += OnPermEyeLashSuccess;
        eyeLashView.OnClose += delegate
        {
            // set npc draging flag to true
            SetNPCCollider(true);
        };
        eyeLashView.OnCloseEnd += delegate
        {
            Destroy(popView);
        };

        SetNPCCollider(false);
        eyeLashView.show(startPos, npc.eyeShadowMsg);
    }


    /// <summary>
    /// Runs when the eyelash popup reports it is finished. It shows the NPC's base eyelash slot,
    /// then opens the eyelash bar in the same way as the blusher bar.
    /// </summary>
    void OnPermEyeLashSuccess()
    {

        npc.SetPreEyeLash();

        // HideTools
        toolsPlate.HideTools(0);

        string url = "SecondTool/EyeLashTools";
        var t = secondTools.loadSecondTools(url);

        var loader = t.GetComponent<ToolsImageLoader>();
        loader.OnSelectItem += OnSelectEyeLashPaster;

        var clickTools = t.GetComponentsInChildren<CollisionClickTool>();
        for (int i = 0; i < clickTools.Length; i++)
        {
            var tool = clickTools[i];
            tool.collidersContainer = npc.eyeLash.transform;
            tool.updateContainer();
            tool.toolIndex = i;
            tool.OnPastered += ChangeEyeLash;
            tool.lockTool(MiniShopController.ShopType.Tools);
        }

        m_SoundTrigger = 0;
        secondTools.popTools();


        AudioManager.Instance.PlaySoundEffect("Lv4/haley6", 1f, 0f);
    }

    void ChangeEyeLash(CollisionClickTool tool , Collider2D col)
    {
        var loader = secondTools.GetComponentInChildren<ToolsImageLoader>();
        if (loader != null) {
            loader.showSelectBtn();
        }

        // The tool index selects the eyelash PNG the NPC loads, for example index 1 loads
        // eyelash_1.png.
        npc.SetEyeLash(tool.toolIndex);

        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);

        if (m_SoundTrigger % 3 == 0)
        {
            var soundUrls = new string[] { "UI/Nice", "UI/perfect", "UI/stunning" };
            var sfxType = UnityEngine.Random.Range(0, soundUrls.Length);
            var soundUrl = soundUrls[sfxType];
            AudioManager.Instance.PlaySoundEffect(soundUrl, 1f, 0f);
        }

        m_SoundTrigger++;
    }


    /// <summary>
    /// Mirrors the blusher confirmation: the main plate comes back, the eyelash tool's colliders
    /// are re-enabled and the tool is finished after one second.
    /// </summary>
    void OnSelectEyeLashPaster()
    {
        toolsPlate.PopTools();
        secondTools.hideTools(0);

        var cols = eyelashTool.GetComponentsInChildren<Collider2D>();
        foreach (var col in cols) { col.enabled = true; }

        StartCoroutine(delayFinish(eyelashTool, 1));
    }
    #endregion
}
