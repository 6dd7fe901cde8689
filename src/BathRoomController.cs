/*
 * Runs the bath room level, where the tools unlock one after another in a fixed chain. Start shows
 * the story book from the preload callback. InitLevel locks every tool except the paper and
 * connects OnFinished handlers: paper unlocks the hair hand, the hair hand unlocks both the eye
 * wash and the cotton ball, and the face clean tool unlocks once both of those are done. StartGame
 * holds back the base game start until the character effect ends. The eye wash runs a timed
 * coroutine for each eye it touches. Face clean drags show a finger hint until the foam phase
 * ends.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine.Events;

public class BathRoomController : UIController {
    public UIEffect characterEffect;

    [Header("tools")]
    public BathRoomCleanFace paperTool;
    public CollisionEnterTool hairHandTool;
    public BathRoomEyeWash eyeWashTool;
    public BathRoomCleanFace cottonBallTool;
    public FaceCleanTool faceCleanTools;

    [Header("NPC")]
    public BathRoomNPC npc;

    [Header("Other")]
    public GameObject eyeWashDrop;
    public SpriteRenderer leftEyeDrop;
    public SpriteRenderer rightEyeDrop;

    protected override void Start()
    {
        PreLoadResourcesManager.Instance.StartPreLoad(delegate
        {
            showBook(GameData.Instance.CurrentLevelId, "Lv3/lv3story", 10f, 1f);
        });
    }

    protected override void InitLevel()
    {
        Debug.Log("NORSAREN:  InitLevel BathRoom");
        base.InitLevel();
        // Finishing the paper stops the tears and unlocks the hair tool. Each later tool gets
        // canUse false below, so only the tools reached in the chain can be used.
        paperTool.OnFinished += delegate (BaseTool obj)
        {
            npc.ChangeAni(BathRoomNPC.AniTigger.StopTear);
            paperTool.drag.enabled = false;
            hairHandTool.canUse = true;
        };
        hairHandTool.canUse = false;
        hairHandTool.OnEnterZone += OnHairHandColliderEnter;
        hairHandTool.OnFinished += delegate (BaseTool obj)
        {
            hairHandTool.drag.enabled = false;
            eyeWashTool.canUse = true;
            cottonBallTool.canUse = true;
        };
        eyeWashTool.canUse = false;
        eyeWashTool.OnEnterZone += OnEyeWashColliderEnter;
        eyeWashTool.OnFinished += delegate (BaseTool obj)
        {
            eyeWashTool.drag.enabled = false;
            // The eye wash and cotton ball handlers each check the other tool's entry in
            // toolsFinishedDic. Face cleaning therefore unlocks when the second of the two
            // finishes, in either order. ContainsKey prevents a missing-key exception.
            if (toolsFinishedDic.ContainsKey(cottonBallTool.name) && toolsFinishedDic[cottonBallTool.name])
                faceCleanTools.canUse = true;
        };
        cottonBallTool.canUse = false;
        cottonBallTool.OnFinished += delegate (BaseTool obj)
        {
            cottonBallTool.drag.enabled = false;
            if (toolsFinishedDic.ContainsKey(eyeWashTool.name) && toolsFinishedDic[eyeWashTool.name])
                faceCleanTools.canUse = true;
        };
        faceCleanTools.canUse = false;
        faceCleanTools.onToolStart.AddListener(OnFaceCleanDragStart);
        faceCleanTools.onToolEnd.AddListener(OnFaceCleanDragEnd);
        // After the foam phase, the finger hint listeners and the start and click sounds are
        // removed, so the towel phase runs without them.
        faceCleanTools.OnFoamFinished += delegate (FaceCleanTool tool) {
            tool.onToolStart.RemoveListener(OnFaceCleanDragStart);
            tool.onToolEnd.RemoveListener(OnFaceCleanDragEnd);
            tool.startDragSound = null;
            tool.clickToolSound = null;
        };
        faceCleanTools.OnFinished += delegate (BaseTool obj)
        {
            faceCleanTools.drag.enabled = false;
            npc.ChangeAni(BathRoomNPC.AniTigger.TurnNormal);
        };
    }

    public override void StartGame()
    {
        Debug.Log("NORSAREN:  StartGame");
        characterEffect.gameObject.SetActive(true);
        // base.StartGame runs only from the effect's OnShowEnd callback, which starts after show()
        // is called.
        characterEffect.OnShowEnd += delegate
        {
            base.StartGame();
        };
        characterEffect.show();
    }

    void OnHairHandColliderEnter(CollisionEnterTool tool, Collider2D col)
    {
        npc.ChangeAni(BathRoomNPC.AniTigger.DisorederedHair);
        // The tool snaps back and finishes on its first contact, so a single touch messes the hair
        // and completes the step.
        tool.drag.BackImmediate();
        tool.finishTool();
        AudioManager.Instance.PlaySoundEffect("Lv2/comb_use");
    }

    void OnEyeWashColliderEnter(CollisionEnterTool tool, Collider2D col)
    {
        // Dragging stays off while the coroutine animates. It is turned back on only through the
        // tween-over handler below, or never if the tool finishes.
        tool.drag.canDrag = false;
        StartCoroutine(EyeWashEnter(tool, col));
    }

    /// <summary>
    /// Counts the eye colliders washed so far. It is compared with tool.colliders.Length to decide
    /// when the tool is finished.
    /// </summary>
    int eyeWashFinishNum = 0;
   IEnumerator EyeWashEnter(CollisionEnterTool tool, Collider2D col)
    {
        // Moves the tool over 0.2 s to 0.75 units above and 0.2 units right of the eye collider's
        // bounds center.
        Vector3 basePos = col.bounds.center + Vector3.up * 0.75f + Vector3.right * 0.2f;
        yield return tool.transform.DOMove(basePos, 0.2f).WaitForCompletion();
        Bone2D.Slot slot = col.GetComponent<Bone2D.Slot>();
        // Fades the slot alpha to 0 over 1 s, linearly. BathRoomEyeWash ignores slots whose alpha
        // is 0, so a fully washed eye cannot trigger again.
        if (slot != null)
            DOTween.To(() => slot.color.a, (a) => slot.color = new Color(1, 1, 1, a), 0, 1).SetEase(Ease.Linear);
        GameObject go = CreateWashDrop(tool.transform, new Vector3(-25, -30, 0));
        yield return new WaitForSeconds(1f);
        // A collider whose name contains "left" uses the left drop sprite. Any other name uses the
        // right one.
        SpriteRenderer sprite = col.gameObject.name.Contains("left") ? leftEyeDrop : rightEyeDrop;
        sprite.DOFade(1, 0.3f);
        AudioManager.Instance.PlaySoundEffect("Lv3/water_drop");
        yield return new WaitForSeconds(1f);
        sprite.DOFade(0, 0.3f);
        Destroy(go);
        tool.drag.BackPosition();

        // With two colliders, the first wash makes the count 1, which is below 2, so dragging is
        // re-enabled after the return tween. The second wash makes it 2 and finishes the tool.
        if (++eyeWashFinishNum >= tool.colliders.Length)
        {
            tool.finishTool();
        }
        else
        {
            tool.OnToolTweenOver += delegate { tool.drag.canDrag = true; };
        }
    }

    /// <summary>
    /// Parents the drop under the tool so it moves with it. Scale and position are set after
    /// parenting, so they are local to the tool.
    /// </summary>
    GameObject CreateWashDrop(Transform parent, Vector3 localOffset)
    {
        GameObject go = Instantiate(eyeWashDrop);
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = localOffset;
        return go;
    }



    #region 洗脸指射

    /// <summary>
    /// Holds the current finger hint. The null check in OnFaceCleanDragStart keeps a second drag
    /// from creating a duplicate.
    /// </summary>
    private FingerTips m_finger = null;
    void OnFaceCleanDragStart()
    {
        if (m_finger != null)
            return;

        Vector3[] points = new Vector3[3];
        points[0] = new Vector3(-35, 185, 0);
        points[1] = new Vector3(100, 185, 0);
        points[2] = new Vector3(10, 10, 0);
        // FingerTips.Create may return null. In that case no hint is shown and the next drag start
        // tries again.
        m_finger = FingerTips.Create();
        if (m_finger != null)
        {
            m_finger.showTips(points, 1f, 3);
        }
    }

    /// <summary>
    /// Destroys the hint and clears the field so a later drag start can create a new one.
    /// </summary>
    void OnFaceCleanDragEnd()
    {
        if (m_finger != null)
        {
            Destroy(m_finger.gameObject);
            m_finger = null;
        }
    }

    #endregion
}
