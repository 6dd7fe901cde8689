/*
 * Runs the dining-room level: it plays the ambient track, shows the story book once preloading
 * ends, and wires the broom, flower, match, bottle and tableware tools. The other four tools start
 * locked, and the broom's finish unlocks them. Each tool's sub-interaction (flower sub-toolbar,
 * juice picker, tableware picker, candle lighting) ends with finishTool. onToolDone then counts
 * each finished tool found in toolsList once. When the count reaches toolsTotalCount, the closing
 * story plays and the level completes.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DiningRoomController : UIController
{
    /// <summary>
    /// Loads, pops and hides the flower sub-toolbar used after the flower is placed.
    /// </summary>
    public SecondTools secondTools;

    [Header("Tool")]
    public RubTool broomTool;
    public CollisionEnterTool flowerTool;
    public DiningRoomMatch matchTool;
    public CollisionClickTool emptyBottleTool;
    public CollisionEnterTool tablewareTool;
    public CollisionEnterTool fullBottleTool;

    [Header("Prop")]
    public DiningRoomDust dust;
    public SpriteRenderer flower;
    public SpriteRenderer tableware;
    public GameObject juiceCup;
    /// <summary>
    /// Spot the full bottle moves to before it tilts and pours.
    /// </summary>
    public Transform fullBottleTarPos;
    public Image fullBottleJuice;
    public SpriteRenderer cupJuice;

    [Header("Story")]
    public AudioClip storyBGM;
    public DiningRoomStory storyAnimation;
    public Sprite haleyName;
    public Sprite evelynName;
    public Sprite jasonName;

    /// <summary>
    /// The numeric index plus ".png" is appended: index 0 is the first flower shown, and flower
    /// sub-tool i loads flower_i.png.
    /// </summary>
    private const string m_flowerBasePath = "Level2/Prop/Flower/flower_";
    private const string m_tablewareBasePath = "Level2/Prop/Tableware/tableware_finish_";

    /// <summary>
    /// Counts flower changes since the sub-toolbar opened; praise plays when the count is 0, 3, 6
    /// and so on.
    /// </summary>
    private int m_SoundTrigger;
    private string m_bgmId;

    protected override void Start()
    {
        // The cup stays hidden until a juice colour is chosen.
        juiceCup.SetActive(false);

        // 背景音
        m_bgmId = AudioManager.Instance.PlayMusic("Lv2/RestaurantAmbience", 1f, true);

        // The story book is shown only from the preload callback, so it waits until preloading
        // finishes.
        PreLoadResourcesManager.Instance.StartPreLoad(delegate ()
        {
            showBook(GameData.Instance.CurrentLevelId, "Lv2/lv2story", 10, 1);
        });
    }

    protected override void InitLevel()
    {
        base.InitLevel();

        // 扫灰尘
        broomTool.onToolStart.AddListener(OnBroomDragBegin);
        broomTool.onToolEnd.AddListener(OnBroomDragEnd);
        broomTool.OnRubSuccessEvent += OnBroomRubEnd;
        // Finishing the broom disables its drag and is what unlocks the four tools locked below,
        // so sweeping always comes first.
        broomTool.OnFinished += delegate (BaseTool tool)
        {
            tool.drag.enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/good_job");
            flowerTool.canUse = true;
            matchTool.canUse = true;
            emptyBottleTool.canUse = true;
            tablewareTool.canUse = true;
        };

        // 插花瓶
        flowerTool.canUse = false;
        flowerTool.OnEnterZone += OnFlowerEnterZone;
        // Left empty: the flower finishes through delayFinish after a choice is confirmed.
        flowerTool.OnFinished += delegate (BaseTool tool)
        {
        };

        // 点蜡烛
        matchTool.canUse = false;
        matchTool.OnFinished += delegate (BaseTool tool)
        {
        };

        // 倒果汁
        emptyBottleTool.canUse = false;
        // Clicking the empty bottle opens the juice colour picker.
        emptyBottleTool.OnPastered += OnBottleClick;
        emptyBottleTool.OnFinished += delegate (BaseTool obj)
        {
            showToolParticles(cupJuice.transform.position);
        };

        // 摆盘
        tablewareTool.canUse = false;
        tablewareTool.OnEnterZone += OnTablewareEnterZone;
        tablewareTool.OnFinished += delegate (BaseTool tool)
        {
            showToolParticles(tableware.transform.position);
        };
    }

    /// <summary>
    /// Finishes the tool after a delay; the null check (for a Unity object, also true once
    /// destroyed) skips tools gone in the meantime.
    /// </summary>
    IEnumerator delayFinish(BaseTool tool, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (tool != null)
            tool.finishTool();
    }

    #region 扫灰尘（broom）

    private void OnBroomDragBegin()
    {
        dust.AppearDustpan();
    }

    /// <summary>
    /// Each dust piece rubbed away is sent into the dustpan, then clearance is checked.
    /// </summary>
    private void OnBroomRubEnd(RubTool tool, Collider2D col)
    {
        dust.DustMoveIntoDustpan(tool, col);
        StartCoroutine(BroomRubCheck(tool));
    }

    private IEnumerator BroomRubCheck(RubTool tool)
    {
        // DustMoveIntoDustpan destroys the piece's collider, and Unity carries out Destroy only at
        // the end of the frame, so checking at once would still count it.
        yield return new WaitForEndOfFrame();
        if (dust.CheckDustClear())
        {
            tool.drag.BackPosition();
            showToolParticles(dust.dustpan.position);
            tool.finishTool();
            dust.DisappearDustpan();
        }
    }

    private void OnBroomDragEnd()
    {
        dust.DisappearDustpan();
    }
    #endregion

    #region 插花瓶（flower）

    private void OnFlowerEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        // Disables the drag so the flower can't be dropped again, hides the flower, loads the
        // default sprite (index 0) and fades it in over 0.3 s.
        tool.drag.enabled = false;
        flower.color = new Color(1, 1, 1, 0);
        StartCoroutine(LoadSpriteAndReplace(m_flowerBasePath + 0 + ".png", flower, delegate (Texture2D texture)
        {
            flower.DOFade(1, 0.3f);
        }));

        // The tool snaps straight back to the toolbar.
        tool.drag.BackImmediate();

        ShowFlowerSecondBar();
    }

    void ShowFlowerSecondBar()
    {
        // Hides the main tool plate while the flower sub-toolbar is shown.
        toolsPlate.HideTools(0);
        string tools = "SecondTool/FlowerTools";
        var secondToolsTran = secondTools.loadSecondTools(tools);

        var toolsImageLoader = secondToolsTran.GetComponent<ToolsImageLoader>();
        toolsImageLoader.OnSelectItem += OnSelectFlowerPaster;

        // Each sub-tool targets the flower's colliders; its position i becomes toolIndex, which
        // picks flower_i.png in ChangeFlower.
        var tools1 = secondToolsTran.GetComponentsInChildren<CollisionClickTool>();
        for (int i = 0; i < tools1.Length; i++)
        {
            CollisionClickTool paster = tools1[i];
            paster.collidersContainer = flower.transform;
            paster.updateContainer();
            paster.toolIndex = i;
            paster.OnPastered += ChangeFlower;
            paster.lockTool(MiniShopController.ShopType.Tools);
        }
        // Reset so the first change in this session plays a praise sound.
        m_SoundTrigger = 0;
        secondTools.popTools();
    }

    void ChangeFlower(CollisionClickTool tool, Collider2D col)
    {
        ToolsImageLoader toolsImageLoader = secondTools.GetComponentInChildren<ToolsImageLoader>();
        if (toolsImageLoader != null)
        {
            toolsImageLoader.showSelectBtn();
        }

        flower.color = new Color(1, 1, 1, 0);
        StartCoroutine(LoadSpriteAndReplace(m_flowerBasePath + tool.toolIndex + ".png", flower, delegate (Texture2D texture)
        {
            flower.DOFade(1, 0.3f);
        }));

        // With the counter at 0, 3, 6…, the 1st, 4th and 7th changes each play one of four random
        // praise clips.
        if (m_SoundTrigger % 3 == 0)
        {
            string[] sounds = { "UI/amazing", "UI/Nice", "UI/lovely", "UI/stunning" };
            string path = sounds[Random.Range(0, sounds.Length)];

            AudioManager.Instance.PlaySoundEffect(path);
        }

        m_SoundTrigger++;
    }

    /// <summary>
    /// Confirming a choice restores the main plate, hides the sub-toolbar and finishes the flower
    /// tool one second later.
    /// </summary>
    void OnSelectFlowerPaster()
    {
        toolsPlate.PopTools();
        secondTools.hideTools(0.0f);
        StartCoroutine(delayFinish(flowerTool, 1));
    }
    #endregion

    #region 倒果汁（bottle）

    /// <summary>
    /// Loads JuiceView from Resources under the UI canvas. On success the cup appears and the
    /// bottle is swapped; the view destroys itself when its close ends.
    /// </summary>
    private void OnBottleClick(CollisionClickTool tool, Collider2D col)
    {
        string jColorPath = "PopView/JuiceView";
        GameObject o2 = Instantiate(Resources.Load<GameObject>(jColorPath));
        o2.transform.SetParent(uiCanvas, false);
        var tablewareView = o2.transform.GetComponent<JuiceView>();

        tablewareView.OnSuccess += delegate (Color color)
        {
            juiceCup.SetActive(true);
            ChangeBottleTool(color);
        };
        tablewareView.OnClose += delegate ()
        {
        };
        tablewareView.OnCloseEnd += () =>
        {
            Destroy(tablewareView.gameObject);
        };
        tablewareView.show(tool.transform.position);
    }

    /// <summary>
    /// Swaps in the full bottle tinted with the chosen colour. The cup juice takes the same RGB at
    /// alpha 0 so pouring can fade it in. A finger hint points from the bottle to the pour spot.
    /// </summary>
    void ChangeBottleTool(Color color)
    {
        emptyBottleTool.gameObject.SetActive(false);
        fullBottleTool.gameObject.SetActive(true);

        fullBottleJuice.color = color;
        cupJuice.color = new Color(color.r, color.g, color.b, 0);

        var ft = FingerTips.Create();
        ft.showTips(fullBottleTool.transform.position, fullBottleTarPos.position, 1, 2);

        // Added on every swap and removed on the first zone entry, so each pour runs once.
        fullBottleTool.OnEnterZone += OnFullBottleEnterZone;
    }

    void OnFullBottleEnterZone(CollisionEnterTool tool, Collider2D clo)
    {
        tool.OnEnterZone -= OnFullBottleEnterZone;
        tool.drag.enabled = false;

        string soundId = null;
        // Move 0.2 s, tilt to 75° in 0.3 s, then a 1 s drain. The cup fade starts with the drain
        // and runs for the same second, and the looping pour sound stops when the cup fade
        // completes: about 1.5 s in all.
        var seq = DOTween.Sequence();
        seq.Append(tool.transform.DOMove(fullBottleTarPos.position, 0.2f));
        seq.Append(tool.transform.DOLocalRotate(new Vector3(0, 0, 75), 0.3f));
        seq.Append(fullBottleJuice.DOFade(0, 1).SetEase(Ease.Linear).OnStart(delegate ()
        {
            cupJuice.DOFade(1, 1).SetEase(Ease.Linear).OnStart(delegate ()
            {
                soundId = AudioManager.Instance.PlayMusic("Lv1/drink_use", 1f, true);
            }).OnComplete(delegate ()
            {
                AudioManager.Instance.StopMusicByGUID(soundId);
            });
        }));
        // After pouring, the bottle returns. When its return tween ends, ResetBottleTool swaps the
        // bottles back and finishes the empty-bottle tool, whose handler plays particles at the
        // cup.
        seq.OnComplete(delegate ()
        {
            tool.drag.OnTweenOverAction += ResetBottleTool;
            tool.drag.BackPosition();
        }).Play();
    }

    void ResetBottleTool(UGUIDrag drag)
    {
        drag.OnTweenOverAction -= ResetBottleTool;

        emptyBottleTool.gameObject.SetActive(true);
        fullBottleTool.gameObject.SetActive(false);

        emptyBottleTool.finishTool();
    }

    #endregion

    #region 摆餐具（tableware）

    /// <summary>
    /// Locks and returns the tool, then opens the tableware picker at the zone's centre. The
    /// tableware is hidden right away, and a choice loads tableware_finish_index.png, fades it in,
    /// plays a sound and finishes the tool.
    /// </summary>
    private void OnTablewareEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        tool.drag.enabled = false;
        tool.drag.BackImmediate();

        AudioManager.Instance.PlaySoundEffect("UI/hd_fx_sys_popup");
        string tablewarePath = "PopView/TablewareView";
        GameObject o = Instantiate(Resources.Load<GameObject>(tablewarePath));
        o.transform.SetParent(uiCanvas, false);
        var tablewareView = o.transform.GetComponent<TablewareView>();

        tableware.color = new Color(1, 1, 1, 0);
        tablewareView.OnSuccess += delegate (int index)
        {
            StartCoroutine(LoadSpriteAndReplace(m_tablewareBasePath + index + ".png", tableware, delegate (Texture2D texture)
            {
                tableware.DOFade(1, 0.3f);
                AudioManager.Instance.PlaySoundEffect("Lv2/unlock_gift");
                tool.finishTool();
            }));
        };
        tablewareView.OnClose += delegate ()
        {
        };
        tablewareView.OnCloseEnd += () =>
        {
            Destroy(tablewareView.gameObject);
        };
        tablewareView.show(col.bounds.center);
    }
    #endregion

    /// <summary>
    /// Ignores tools not listed in toolsList and names already marked finished, so each tool name
    /// counts once toward toolsTotalCount.
    /// </summary>
    protected override void onToolDone(BaseTool tool)
    {
        bool hasTool = false;
        foreach (var itemTools in toolsList)
        {
            for (int i = 0; i < itemTools.Length; i++)
            {
                if (itemTools[i] == tool)
                {
                    hasTool = true;
                    break;
                }
            }
        }
        if (!hasTool) return;

        string name = tool.toolName;
        if (isToolFinished(name)) return;

        Debug.Log("toolDone-------------------->" + name);

        toolsFinishedDic[name] = true;
        toolsFinishedCount++;
        Debug.Log(toolsFinishedCount + " / " + toolsTotalCount);
        publicBtnListController.UpdateCheckList(name, true);

        if (toolsFinishedCount == toolsTotalCount)
        {
            StartCoroutine(PlayStoryAni());
        }
    }

    /// <summary>
    /// Stops the ambient track, starts story music, waits 1 s, hides the plate, waits 1 s, then
    /// queues four lines of dialogue. The level completes 0.5 s after the talk ends or after Skip
    /// stops the animation.
    /// </summary>
    IEnumerator PlayStoryAni()
    {
        AudioManager.Instance.StopMusicByPath("Lv2/RestaurantAmbience");
        if (storyBGM != null)
        {
            AudioManager.Instance.PlayBgMusic(storyBGM, true);
        }
        yield return new WaitForSeconds(1f);

        toolsPlate.HideTools(0);
        yield return new WaitForSeconds(1f);

        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "Jason, listen, I have two tickets to tonight's movie, Haley accidentally broke her legs. So, could I invite you?", "Lv2/evelyn3", null, evelynName, false, 6f, 8f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "Ummm......", "Lv2/jason3", null, jasonName, false, 0.5f, 2.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "Come on, come with me.", "Lv2/evelyn4", null, evelynName, false, 0, 2f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left, "I would never image my best friend flirting with my boyfriend behind my back. Will Jason go to that movie with her? I should go to the cinema tonight.", "Lv2/haley2", null, haleyName, false, 1.5f, 10f));
        PlayStoryTalk(true, () => { delayLevelDone(0.5f); });

        storyAnimation.gameObject.SetActive(true);
        storyAnimation.Play();
        ShowSkip(() =>
        {
            storyAnimation.Stop();
            delayLevelDone(0.5f);
        });
    }
}
