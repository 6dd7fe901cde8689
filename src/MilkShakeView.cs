/*
 * Runs a three-stage milkshake pop-up: drag the prompted fruits into the machine, pour the milk
 * box, then press the machine button. InitTip1 runs when the show animation ends. The third fruit
 * pushed starts InitTip2, the milk animation ends by calling InitTip3, and the button press plays
 * the blend, raises OnSuccess and hides. m_guided is cleared between stages so each stage shows
 * its finger hint once, and one m_finger object is reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using DG.Tweening;

public class MilkShakeView : PopView {

    /// <summary>
    /// Raised after the full blend sequence, right before hide.
    /// </summary>
    public event Action OnSuccess;

    [Header("Buttons")]
    public GameObject btnClose;

    [Header("Fruits")]
    public List<MilkShaderViewFruit> fruits;
    public ParticleSystem[] fruitParticles;
    /// <summary>
    /// Filled in push order, so it needs at least PushCount entries.
    /// </summary>
    public SpriteRenderer[] piecesInMachine;

    [Header("Prompt")]
    public List<PromptElement> prompt;

    [Header("Ani")]
    public CollisionEnterTool milkBox;
    public CollisionClickTool machineBtn;
    public Animator machine;
    public Animator milk;
    public SkeletonAnimation glass;
    public ParticleSystem milkParticle;
    public ParticleSystem milkshakeParticle;

    [Header("Other")]
    public Transform fruitTargetPoint;
    public Transform milkTargetPoint;
    public Transform fingerNode;
    
    private bool m_guided;
    /// <summary>
    /// Counts fruits accepted into the machine, up to PushCount.
    /// </summary>
    private int pushNum;
    private const int PushCount = 3;

    private FingerTips m_finger;

    private const string m_fruitPiecePath = "FruitPieces/fruit_pieces_";

    /// <summary>
    /// Separate counters so right and wrong drag sounds each play on every other drag.
    /// </summary>
    private int m_rightDragSound;
    private int m_wrongDragSound;

    private void Awake() {
        m_guided = false;
        pushNum = 0;
    }

    protected override void Start() {
        base.Start();
        OnShowEnd += InitTip1;
        m_rightDragSound = 0;
        m_wrongDragSound = 0;

        // Puts the milk box 3 units left of the screen's middle-left point and hides it until
        // stage two slides it in.
        Vector2 pos = Native2dScreenUtil.GetScreenMiddleLeft() + Vector2.left * 3;
        milkBox.transform.position = new Vector3(pos.x, milkBox.transform.position.y, milkBox.transform.position.z);
        milkBox.gameObject.SetActive(false);
        // The machine button stays disabled until stage three.
        machineBtn.enabled = false;
        milkParticle.gameObject.SetActive(false);
        milkshakeParticle.gameObject.SetActive(false);
    }

    private void InitTip1() {
        int i = 0;
        foreach (var fruit in fruits) {
            fruit.OnEnterZone += OnJuiceCollisionEnter;
            fruit.lockTool(MiniShopController.ShopType.Tools);
            fruit.toolIndex = i;
            i++;
            fruit.OnDragStart += () => {
                PlayDragSound(fruit);
            };
        }

        InitRecord();
        if (!m_guided) {
            m_finger = FingerTips.Create(fingerNode);
            // The first hint drags from the first prompted fruit to the machine drop point.
            m_finger.showTips(fruits[prompt[0].index].transform.position, fruitTargetPoint.position, 0.8f);
            m_guided = true;
        }
        AudioManager.Instance.PlaySoundEffect("Lv1/whichfruit");

        // The close button is wired here, so it only responds after the show animation ends.
        EventTriggerListener.Get(btnClose).OnDown += delegate (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) {
            if (m_finger != null) {
                Destroy(m_finger.gameObject);
            }
            hide();
        };
    }

    /// <summary>
    /// Picks fruit indices without replacement: with 4 fruits, drawing slot 2 from [0,1,2,3] gives
    /// fruit 2 and leaves [0,1,3].
    /// </summary>
    private void InitRecord() {
        List<int> indexs = new List<int>();
        for (int a = 0; a < fruits.Count; a++) {
            indexs.Add(a);
        }

        foreach (var ele in prompt) {
            int ind = UnityEngine.Random.Range(0, indexs.Count);
            int index = indexs[ind];
            indexs.RemoveAt(ind);
            ele.tag.sprite = fruits[index].tool_used_sprite;
            ele.tag.SetNativeSize();
            ele.index = index;
            fruits[index].updateContainer();
        }
    }

    /// <summary>
    /// A fruit whose colliders array is non-empty plays the right-drag sound; any other plays the
    /// wrong-drag sound.
    /// </summary>
    private void PlayDragSound(MilkShaderViewFruit tool) {
        if (tool.colliders != null && tool.colliders.Length > 0) {
            if (m_rightDragSound % 2 == 0) {
                AudioManager.Instance.PlaySoundEffect("Lv2/lv1-16");
            }
            m_rightDragSound++;
        } else {
            if (m_wrongDragSound % 2 == 0) {
                AudioManager.Instance.PlaySoundEffect("Lv2/lv1-17");
            }
            m_wrongDragSound++;
        }
    }

    /// <summary>
    /// Dragging is disabled at once so the fruit cannot be grabbed again while it is pushed in.
    /// </summary>
    private void OnJuiceCollisionEnter(MilkShaderViewFruit tool, Collider2D col) {
        tool.drag.enabled = false;
        StartCoroutine(PushFruit(tool));
    }

    /// <summary>
    /// _pushNum keeps this fruit's slot before the shared counter moves, so quick drops running at
    /// the same time each fill their own piece slot.
    /// </summary>
    private IEnumerator PushFruit(MilkShaderViewFruit tool) {
        if (pushNum >= PushCount) {
            yield break;
        }

        int _pushNum = pushNum;
        pushNum++;
        // The literal 3 matches PushCount; the third accepted fruit disables dragging on every
        // fruit.
        if (pushNum >= 3) {
            foreach (var fruit in fruits) {
                fruit.drag.enabled = false;
            }
        }

        piecesInMachine[_pushNum].sprite = SpriteLoader.LoadSprite(m_fruitPiecePath + tool.toolIndex);
        tool.transform.DOMove(fruitTargetPoint.position, 0.2f);
        yield return new WaitForSeconds(0.2f);
        machine.SetTrigger("AddFruit");
        if (tool.toolIndex < fruitParticles.Length) {
            fruitParticles[tool.toolIndex].Play();
        }
        // Six yoyo loops of 0.3 s bob the fruit up and down by 0.25 units for 1.8 s.
        yield return tool.transform.DOMove(tool.transform.position + Vector3.up * 0.25f, 0.3f).SetLoops(6, LoopType.Yoyo).WaitForCompletion();

        if (tool.toolIndex < fruitParticles.Length) {
            fruitParticles[tool.toolIndex].Stop();
        }

        tool.tool_default_Image.DOFade(0, 0.3f).OnComplete(() => {
            tool.gameObject.SetActive(false);
        });
        // Fruits that were not prompted find no element and leave the prompt tags unchanged.
        PromptElement ele = prompt.Find(e => { return e.index == tool.toolIndex; });
        if (ele != null) {
            ele.tag.color = Color.gray;
        }

        yield return new WaitForSeconds(1.5f);

        // The fruit springs back to its start, and dragging is switched off once the return tween
        // ends.
        tool.transform.localRotation = Quaternion.Euler(Vector3.zero);
        tool.drag.OnTweenOverAction += delegate (UGUIDrag obj) {
            obj.enabled = false;
        };
        tool.drag.BackPosition();

        // Only the coroutine that filled the last slot starts stage two. m_guided is cleared
        // before the 0.5 s slide-in completes, so its hint still shows.
        if (++_pushNum == PushCount) {
            InitTip2();
            m_guided = false;
        }
    }

    private void InitTip2(){
        milkBox.gameObject.SetActive(true);
        // Slides the box to local x -130, then reparents it to content before showing the hint.
        milkBox.transform.DOLocalMoveX(-130, 0.5f).SetEase(Ease.OutBack).OnComplete(()=> {
            milkBox.transform.SetParent(content);
            if (!m_guided) {
                if (m_finger == null) {
                    m_finger = FingerTips.Create(fingerNode);
                }
                m_finger.showTips(milkBox.transform.position, milkTargetPoint.position, 0.5f);
                m_guided = true;
            }
        });

        milkBox.OnEnterZone += OnMilkBoxEnter;
        AudioManager.Instance.PlaySoundEffect("Lv1/milktime");
    }

    /// <summary>
    /// Snaps the box onto the zone's collider over 0.2 s before the pour animation starts.
    /// </summary>
    private void OnMilkBoxEnter(CollisionEnterTool tool, Collider2D col) {
        tool.drag.enabled = false;
        tool.transform.DOMove(col.transform.position, 0.2f).SetEase(Ease.Linear).OnComplete(() => {
            StartCoroutine(MilkAni(tool));
        });
    }

    /// <summary>
    /// The pour waits 0.75 s, shows milk for 1 s, waits 1.25 s, returns the box, then waits 1 s
    /// more before stage three.
    /// </summary>
    private IEnumerator MilkAni(CollisionEnterTool tool) {
        milk.SetTrigger("Use");
        yield return new WaitForSeconds(0.75f);
        milkParticle.gameObject.SetActive(true);
        machine.SetTrigger("AddMilk");
        AudioManager.Instance.PlaySoundEffect("Lv1/drink_use");
        yield return new WaitForSeconds(1f);
        milkParticle.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.25f);
        tool.drag.OnTweenOverAction += (drag) => {
            drag.enabled = false;
        };
        tool.drag.BackPosition();

        yield return new WaitForSeconds(1f);

        m_guided = false;
        InitTip3();
    }

    private void InitTip3() {
        machineBtn.enabled = true;
        if (!m_guided) {
            if (m_finger == null) {
                m_finger = FingerTips.Create(fingerNode);
            }
            // Pulses between full and 0.7 scale on the button, with 0.3 and 4 passed as the timing
            // arguments.
            m_finger.showScale(machineBtn.tool_default_Image.transform.position, Vector3.one, Vector3.one * 0.7f, 0.3f, 4);
            m_guided = true;
        }
        machineBtn.OnPastered += MachineBtnClick;
    }

    private void MachineBtnClick(CollisionClickTool tool, Collider2D col) {
        // Unsubscribes first so extra presses cannot restart the sequence.
        machineBtn.OnPastered -= MachineBtnClick;
        AudioManager.Instance.PlaySoundEffect("Lv1/Press_keyboard");
        StartCoroutine(DoMachineBtnClick());
    }

    /// <summary>
    /// Stir 5 s, finish 1 s, pour 1 s and 2 s more: 9 s from press to OnSuccess.
    /// </summary>
    private IEnumerator DoMachineBtnClick() {
        machine.SetTrigger("Stir");
        AudioManager.Instance.PlaySoundEffect("Lv1/blender");
        yield return new WaitForSeconds(5f);
        machine.SetTrigger("Finish");
        yield return new WaitForSeconds(1f);
        glass.state.SetAnimation(0, "jiashui", false);
        AudioManager.Instance.PlaySoundEffect("Lv1/drink_use");
        milkshakeParticle.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        milkshakeParticle.gameObject.SetActive(false);
        yield return new WaitForSeconds(2f);
        if (OnSuccess != null) {
            OnSuccess();
        }
        hide();
    }

    /// <summary>
    /// Links a prompt image to the fruit index InitRecord assigns it, which PushFruit uses to gray
    /// the tag.
    /// </summary>
    [Serializable]
    public class PromptElement {
        public Image tag;
        public int index;
    }
}
