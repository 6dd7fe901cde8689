/*
 * Juice-mixing popup with two stages. After the show animation, the player drags juice bottles to
 * a push point, and each accepted drop pours that bottle, tints the jar and greys out the matching
 * prompt entry. After three pours every bottle is locked. The spoon then slides in, and dropping
 * it on its zone scoops the jar color into the bottle, spawns a star effect, raises OnSuccess with
 * that color and hides the view. m_guided lets each stage's finger hint appear once, and m_finger
 * holds the live hint.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JuiceView : PopView
{
    [Header("Buttons")]
    public GameObject btnClose;

    [Header("Juice")]
    public List<JuiceViewJuice> juices;
    public Image juiceInJar;
    public Image juiceInSpoon;
    public Image juiceInBottle;

    [Serializable]
    public class PromptElement
    {
        public Image tag;
        public Image juice;
        public Image bottle;
        public int index;
    }

    /// <summary>
    /// Each entry shows one randomly chosen juice, and index is that juice's position in juices.
    /// </summary>
    public List<PromptElement> prompt;

    [Header("Spoon")]
    public CollisionEnterTool spoon;
    public Animator spoonAni;
    public ParticleSystem spoonPushParticle;

    [Header("Other")]
    public Transform pushPoint;
    public ParticleSystem pushParticle;

    private bool m_guided = false;
    private int pushNum = 0;
    private const int PushCount = 3;

    private FingerTips m_finger;

    public event Action<Color> OnSuccess;

    private int m_rightDragSound;
    private int m_wrongDragSound;

    private void Awake()
    {
        m_guided = false;
        pushNum = 0;
    }

    protected override void Start()
    {
        base.Start();

        pushParticle.gameObject.SetActive(false);
        OnShowEnd += InitTip1;

        //spoon 初始化屏幕左侧3厘米
        var screenPos = Native2dScreenUtil.GetScreenMiddleLeft() + Vector2.left * 3;

        spoon.transform.position = new Vector3(screenPos.x,
                                                spoon.transform.position.y, 
                                                spoon.transform.position.z);
        spoon.gameObject.SetActive(false);

        juiceInSpoon.color = new Color(1f, 1f, 1f, 0f);

        // The bottle's juice starts 85 units below its rest spot and rises to 0 during the spoon
        // stage.
        juiceInBottle.transform.localPosition = Vector3.down * 85f;
    }

    private void InitTip1()
    {
        int i = 0;
        foreach (var juice in juices)
        {
            juice.OnEnterZone += OnJuiceCollisionEnter;
            juice.OnDragStart += () =>
            {
                PlayDragSound(juice);
            };
            juice.lockTool(MiniShopController.ShopType.Tools);
            juice.InitLidPos();
            // Indices follow list order, which lets InitRecord and the prompt lookup in PushJuice
            // match prompt entries to bottles.
            juice.index = i++;
        }

        InitRecord();

        // The hint points from the first prompt entry's bottle and is shown only if this stage has
        // not shown one yet.
        if (!m_guided)
        {
            m_finger = FingerTips.Create();
            m_finger.showTips(juices[prompt[0].index].transform.position,
                              pushPoint.position,
                              0.8f,
                              3);
            m_guided = true;
        }

        EventTriggerListener.Get(btnClose).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) =>
        {
            if (m_finger != null)
                Destroy(m_finger.gameObject);
            hide();
        };
    }

    private void InitRecord()
    {
        List<int> temp = new List<int>();
        for (int i = 0; i < juices.Count; ++i)
        {
            temp.Add(i);
        }

        foreach(var element in prompt)
        {
            // Drawing without replacement keeps the prompt's juices distinct, so prompt must not
            // hold more entries than juices. Example: with 4 juices temp is [0,1,2,3]; a draw of 2
            // picks juice 2 and leaves [0,1,3], then another draw of 2 picks juice 3.
            var randIndex = UnityEngine.Random.Range(0, temp.Count);
            var index = temp[randIndex];
            temp.RemoveAt(randIndex);
            
            element.juice.color = juices[index].juice.color;
            element.tag.sprite = juices[index].juiceTag.sprite;
            element.index = index;
            juices[index].updateContainer();
        }
    }

    private void OnJuiceCollisionEnter(JuiceViewJuice tool, Collider2D col)
    {
        // Drag is turned off at once so the coroutine alone moves the bottle.
        tool.drag.enabled = false;
        StartCoroutine(PushJuice(tool));
    }

    private IEnumerator PushJuice(JuiceViewJuice tool)
    {
        if (pushNum >= PushCount)
            yield break;
        // _pushNum keeps this pour's zero-based number. pushNum is raised right away so that a
        // drop during this pour gets the next number, and drops once three pours have started are
        // ignored above.
        var _pushNum = pushNum++;
        
        // Once the third pour has started, no bottle accepts drags.
        if (pushNum >= PushCount)
        {
            foreach (var juice in juices)
            {
                juice.drag.enabled = false;
            }
        }

        tool.transform.DOMove(pushPoint.position, 0.2f);
        yield return new WaitForSeconds(0.2f);

        tool.transform.DOLocalRotate(new Vector3(0f, 0f, -90f), 0.3f);

        string soundId = null;
        // Tweening the bottle to its own position for 1 s acts as a timer. OnStart begins the
        // pour, particles, jar tint and looping sound; OnComplete ends them and greys the prompt
        // entry whose index matches this bottle, if there is one.
        tool.transform.DOLocalMove(tool.transform.localPosition, 1f)
                      .OnStepComplete(() => { })
                      .SetEase(Ease.Linear)
                      .OnStart(() =>
                      {
                          tool.PushJuice();
                          var main = pushParticle.main;
                          main.startColor = tool.juice.color;
                          pushParticle.gameObject.SetActive(true);
                          // The jar takes each poured color in turn and ends with the last one,
                          // which the spoon stage reads.
                          juiceInJar.DOColor(tool.juice.color, 1f);
                          soundId = AudioManager.Instance.PlayMusic("Lv1/drink_use", 1, true, false);
                      })
                      .OnComplete(()=> {
                          pushParticle.gameObject.SetActive(false);
                          var promptElement = prompt.Find(e => e.index == tool.index);
                          if(promptElement != null)
                          {
                              promptElement.bottle.color = Color.gray;
                              promptElement.tag.color = Color.gray;
                          }
                          AudioManager.Instance.StopMusicByGUID(soundId);
                      });

        yield return new WaitForSeconds(1.5f);

        tool.transform.localRotation = Quaternion.Euler(Vector3.zero);
        // The handler turns the drag off again once the return tween ends, so this bottle is not
        // dragged again.
        tool.drag.OnTweenOverAction += (UGUIDrag obj) =>
        {
            obj.enabled = false;
        };
        tool.drag.BackPosition();

        // With PushCount 3, pours numbered 0, 1 and 2 become 1, 2 and 3 here. Only the third opens
        // the spoon stage, and clearing m_guided lets that stage show its hint.
        if ((++_pushNum) == PushCount)
        {
            InitTip2();
            m_guided = false;
        }
    }

    private void PlayDragSound(JuiceViewJuice tool)
    {
        if (tool.colliders != null && tool.colliders.Length > 0)
        {
            // Per group, only every other drag start plays a sound: counts 0 and 2 play, while 1
            // and 3 stay silent.
            if (m_rightDragSound % 2 == 0)
            {
                AudioManager.Instance.PlaySoundEffect("Lv2/lv1-16", 1, 0);
            }
            m_rightDragSound++;
        }
        else
        {
            if (m_wrongDragSound % 2 == 0)
            {
                AudioManager.Instance.PlaySoundEffect("Lv2/lv1-17", 1, 0);
            }
            m_wrongDragSound++;
        }
    }

    private void InitTip2()
    {
        spoon.gameObject.SetActive(true);

        //自动滑动 0.5s
        spoon.transform.DOLocalMoveX(-180, 0.5f)
            .SetEase(Ease.OutBack)
            .OnComplete(() => {
                if (!m_guided)
                {
                    // An existing hint object is reused instead of a second one being created.
                    if (m_finger == null)
                        m_finger = FingerTips.Create();
                    m_finger.showTips(spoon.transform.position, 
                                      pushPoint.position,
                                      0.5f,
                                      3);

                    m_guided = true;
                }
            });

        spoon.OnEnterZone += OnSpoonEnter;
    }

    private void OnSpoonEnter(CollisionEnterTool tool, Collider2D col)
    {
        tool.drag.enabled = false;

        // The spoon moves to a fixed local spot before the scoop animation starts.
        tool.transform.DOLocalMove(new Vector3(30f, 70f), 0.2f)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                StartCoroutine(SpoonAni(tool.GetComponent<Animator>()));
            });
    }

    private IEnumerator SpoonAni(Animator ani)
    {
        // The jar color is read once here, so the spoon and the bottle show the color left by the
        // last pour.
        float r = juiceInJar.color.r;
        float g = juiceInJar.color.g;
        float b = juiceInJar.color.b;
        juiceInSpoon.color = new Color(r, g, b, 0f);
        
        spoon.transform.DOKill();
        spoonAni.enabled = true;
        spoonAni.Play("Spoon");
        // Timing: the spoon juice appears 0.3 s in and fades at 2 s while the bottle fills over
        // 0.5 s. Effects stop at 2.5 s, the star spawns at 3 s and success fires at 4 s.
        yield return new WaitForSeconds(0.3f);
        juiceInSpoon.color = new Color(r, g, b, 1f);
        yield return new WaitForSeconds(1.7f);

        juiceInSpoon.DOFade(0, 0.5f);
        var _main = spoonPushParticle.main;
        _main.startColor = juiceInJar.color;
        spoonPushParticle.gameObject.SetActive(true);
        string soundId = AudioManager.Instance.PlayMusic("Lv1/drink_use", 1, true, false);
        juiceInBottle.color = juiceInJar.color;
        juiceInBottle.transform.DOLocalMoveY(0, 0.5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.5f);


        spoonAni.enabled = false;

        spoonPushParticle.gameObject.SetActive(false);
        AudioManager.Instance.StopMusicByGUID(soundId);

        yield return new WaitForSeconds(0.5f);

        var particle = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("1toolstar"));
        particle.transform.SetParent(transform,false);
        particle.transform.position = juiceInBottle.transform.position;

        yield return new WaitForSeconds(1f);

        if (OnSuccess != null)
            OnSuccess(juiceInBottle.color);

        hide();
    }

}
