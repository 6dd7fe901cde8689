/*
 * Runs a movie-theater level in which the player drags five tools onto targets, and each tool's
 * zone-entry handler plays its own interaction: a popcorn popup view, a second-tier cup picker for
 * the drink, glasses fitted on two NPCs, a horn that wakes a sleeper, and a heart animation. Each
 * interaction ends with finishTool, and the matching OnFinished handler then disables dragging or
 * shows particles. onToolDone counts each tool from toolsList once. When the count reaches the
 * total, PlayStoryAni queues the closing dialogue and starts MovieTheaterStory alongside a skip
 * button, and both paths end in delayLevelDone(0.5f).
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MovieTheaterController : UIController
{
    /// <summary>
    /// Loads and shows the drink-cup picker; ChangeCup also searches its children for the
    /// ToolsImageLoader.
    /// </summary>
    public SecondTools secondTools;
    public MovieTheaterNpc npc;

    [Header("Tools")]
    public CollisionEnterTool popcornTool;
    public CollisionEnterTool drinkTool;
    public CollisionEnterTool glassesTool;
    public CollisionEnterTool hornTool;
    public CollisionEnterTool heartTool;

    [Header("Props")]
    public SpriteRenderer popcorn;
    public SpriteRenderer drink;

    [Header("Story")]
    public AudioClip storyBGM;
    public MovieTheaterStory storyAnimation;
    public Sprite haleyName;
    public Sprite evelynName;
    public Sprite jasonName;

    /// <summary>
    /// Counts cup changes since the drink bar was last opened; it is reset in ShowDrinkBar.
    /// </summary>
    private int m_SoundTrigger = 0;
    
    /// <summary>
    /// Number of glasses fitted so far while still below two: the first fit increments it, and the
    /// next fit finishes glassesTool instead.
    /// </summary>
    int glassFinishNum = 0;
    
    protected override void Start()
    {
        // The story book opens only in the preload completion callback, so it never shows before
        // preloading ends.
        PreLoadResourcesManager.Instance.StartPreLoad(() =>
        {
            showBook(GameData.Instance.CurrentLevelId, "Lv5/lv5story", delayTime :8,endTime: 1);
        });
    }

    protected override void InitLevel()
    {
        // Handlers are attached after the base setup; each OnEnterZone handler starts an
        // interaction, and each OnFinished handler reacts once that interaction calls finishTool.
        base.InitLevel();
        popcornTool.OnEnterZone += OnPopcornEnterZone;
        popcornTool.OnFinished += (tool) =>
        {
            tool.drag.enabled = false;
            showToolParticles(popcorn.transform.position);
            AudioManager.Instance.PlaySoundEffect("Lv5/yummy");
            // Fades the scene's popcorn sprite to full opacity over 0.3 s.
            popcorn.DOFade(1f, 0.3f);
        };

        drinkTool.OnEnterZone += OnDrinkEnterZone;
        drinkTool.OnFinished += (tool) =>
        {
            tool.drag.enabled = false;
            showToolParticles(drink.transform.position);
            drink.DOFade(1f, 0.3f);
        };

        glassesTool.OnEnterZone += OnGlassesEnterZone;
        glassesTool.OnFinished += (tool) =>
        {
            tool.drag.enabled = false;
        };

        // Unlike the other finish handlers, the horn's does not set drag.enabled to false; it only
        // shows particles at the horn's own position.
        hornTool.OnEnterZone += OnHornEnterZone;
        hornTool.OnFinished += (tool) =>
        {
            showToolParticles(tool.transform.position);
        };

        heartTool.OnEnterZone += OnHeartEnterZone;
        heartTool.OnFinished += (tool) =>
        {
            tool.drag.enabled = false;
        };
    }

    /// <summary>
    /// Waits delay seconds, then finishes the tool; Unity's overloaded == makes the null check also
    /// skip a tool destroyed during the wait.
    /// </summary>
    private IEnumerator delayFinish(BaseTool tool, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (tool != null)
            tool.finishTool();
    }
    
    /// <summary>
    /// Returns early for a tool not found in any array of toolsList and for a tool already marked
    /// finished, so each tool is counted once; when toolsFinishedCount reaches toolsTotalCount,
    /// e.g. the fifth of five, the story coroutine starts.
    /// </summary>
    protected override void onToolDone(BaseTool tool)
    {
        //工具不属于这个关卡  则直接返回
        var isCurLvTool = false;
        foreach (BaseTool[] baseTools in toolsList)
        {
            for (int i = 0; i < baseTools.Length; i++)
            {
                if (baseTools[i] == tool)
                {
                    isCurLvTool = true;
                    // This break leaves only the inner loop; the outer loop keeps scanning the
                    // remaining arrays with the flag already true.
                    break;
                }
            }
        }

        if (!isCurLvTool)
            return;
        var toolname = tool.toolName;
        //已经标记为完成的不再标记完成
        if (isToolFinished(toolname))
            return;
        Debug.Log("toolDone-------------------->" + toolname);

        // Marking the tool before counting makes a repeated call for the same tool return at the
        // isToolFinished check.
        toolsFinishedDic[toolname] = true;
        toolsFinishedCount++;
        Debug.Log(toolsFinishedCount + " / " + toolsTotalCount);
        publicBtnListController.UpdateCheckList(toolname, true);
        if (toolsFinishedCount == toolsTotalCount) 
        {
            StartCoroutine(PlayStoryAni());
        }

    }
    #region storyMovie
    /// <summary>
    /// Stops the NPC's snoring and re-sleep timer, switches music, and hides the tool plate after
    /// one second; after another second it queues six dialogue lines into storyTalk, then plays
    /// them together with storyAnimation.
    /// </summary>
    private IEnumerator PlayStoryAni()
    {
        npc.StopAni();
        //播放背景音乐
        AudioManager.Instance.PlayBgMusic(storyBGM);
        AudioManager.Instance.PlayMusic("Lv2/RestaurantAmbience");
        
        yield return new WaitForSeconds(1.0f);
        toolsPlate.HideTools();
        yield return new WaitForSeconds(1.0f);

        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, 
            "This is the movie Evelyn mentioned this noon. I hope they are not here.",
            "Lv5/haley8", null, haleyName, false, 2f, 5.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right,
            "The movie is over...",
             "Lv5/haley9", null, haleyName, false, 2f, 2.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left,
            "I think this is a great movie!",
             "Lv5/evelyn5", null, evelynName, false, 1f, 3f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right,
            "I agree, especially the actor.", 
            "Lv5/jason4", null, jasonName, false, 0.5f, 3.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left,
            "Yes, he is my favorite! I bet he will win some best actor award next year.", 
            "Lv5/evelyn6", null, evelynName, false, 1f, 5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right,
            "They are here! My boyfriend and my best friend. They look so happy, what should I do?", 
            "Lv5/haley10", null, haleyName, false, 3.5f, 8f));
        // When the queued talk completes, the level ends half a second later.
        PlayStoryTalk(true, () =>
        {
            delayLevelDone(0.5f);
        });
        
        storyAnimation.gameObject.SetActive(true);
        storyAnimation.PlayStory();
        // Skipping stops the story animation's coroutine and freezes its characters before ending
        // the level with the same 0.5 s delay.
        ShowSkip(()=>
        {
            storyAnimation.StopStory();
            delayLevelDone(0.5f);
        });
    }
    #endregion

    #region popcornTool

    /// <summary>
    /// Sends the popcorn tool straight back with dragging off, then instantiates the PopcornView
    /// prefab under uiCanvas; the view's PopcornFinished event finishes popcornTool, and OnCloseEnd
    /// destroys the view.
    /// </summary>
    private void OnPopcornEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        // The position is read before BackImmediate moves the tool, so the view opens where the
        // tool was dropped.
        var popPos = tool.transform.position;
        tool.drag.enabled = false;
        tool.drag.BackImmediate();
        string path = "PopView/PopcornView";
        var go = Instantiate(Resources.Load<GameObject>(path));
        go.transform.SetParent(uiCanvas, false);
        var view = go.transform.GetComponent<PopcornView>();
        view.PopcornFinished += () =>
        {
            popcornTool.finishTool();
        };
        view.OnClose += () =>
        {

        };
        view.OnCloseEnd += () =>
        {
            Destroy(view.gameObject);
        };
        view.show(popPos);
    }

    #endregion

    #region drinkTool

    /// <summary>
    /// Sends the drink tool back, hides the main tool plate, shows the tool's default sprite on the
    /// drink renderer fading from alpha 0 to 1, then opens the cup picker.
    /// </summary>
    void OnDrinkEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        tool.drag.enabled = false;
        tool.drag.BackImmediate();
        toolsPlate.HideTools();
        // Killing any running fade first keeps an older tween from overriding the alpha-0 start
        // set below.
        drink.DOKill();
        drink.sprite = tool.tool_default_Image.sprite;
        drink.color = new Color(1,1,1,0f);
        drink.DOFade(1f, 0.3f);
        ShowDrinkBar();
    }

    /// <summary>
    /// Loads the picker, and wires each CollisionClickTool in it to the drink renderer as collider
    /// container, with its child index as toolIndex and ChangeCup as its OnPastered handler, before
    /// locking it with the Tools shop type; picking an item in the loader calls
    /// OnSelectDrinkPaster.
    /// </summary>
    void ShowDrinkBar()
    {
        var path = "SecondTool/DrinkTools";
        var secondTransB = secondTools.loadSecondTools(path);
        var secondImageLoader = secondTransB.GetComponent<ToolsImageLoader>();
        secondImageLoader.OnSelectItem += OnSelectDrinkPaster;
        var paster = secondTransB.GetComponentsInChildren<CollisionClickTool>();
        for (int i = 0, len = paster.Length; i < len; i++)
        {
            var pasterTool = paster[i];
            pasterTool.collidersContainer = drink.transform;
            pasterTool.updateContainer();
            pasterTool.toolIndex = i;
            pasterTool.OnPastered += ChangeCup;
            pasterTool.lockTool(MiniShopController.ShopType.Tools);
        }
        // Resetting here makes the first cup change after each opening play a praise sound.
        m_SoundTrigger = 0;
        secondTools.popTools();
    }

    /// <summary>
    /// Shows the loader's select button and swaps the cup sprite with the same kill, alpha-0 and
    /// fade steps as OnDrinkEnterZone, plus a shine sound.
    /// </summary>
    private void ChangeCup(CollisionClickTool tool, Collider2D col)
    {
        ToolsImageLoader loader= secondTools.GetComponentInChildren<ToolsImageLoader>();
        if (loader != null) loader.showSelectBtn();
        drink.DOKill();
        drink.sprite = tool.tool_default_Image.sprite;
        drink.color = new Color(1,1,1,0f);
        drink.DOFade(1f, 0.3f);
        
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        // Plays praise on every third change counting from the first: counts 0 and 3 play, 1, 2
        // and 4 do not.
        if (m_SoundTrigger % 3 == 0)
        {
            var arr = new string[]
            {
                "UI/Nice", 
                "UI/perfect",
                "UI/stunning"
            };
            // Random.Range with int arguments excludes the max, so index is 0, 1 or 2.
            int index = Random.Range(0, arr.Length);
            var musicPath = arr[index];
            AudioManager.Instance.PlaySoundEffect(musicPath);
        }
        m_SoundTrigger++;
    }

    /// <summary>
    /// Brings the main tool plate back, hides the picker, and finishes drinkTool one second later
    /// through delayFinish.
    /// </summary>
    void OnSelectDrinkPaster()
    {
        toolsPlate.PopTools();
        secondTools.hideTools();
        StartCoroutine(delayFinish(drinkTool, 1f));
    }

    #endregion

    #region glassesTool

    /// <summary>
    /// A collider that CheckNpc identifies as "Man" gets its glasses at once; any other collider,
    /// including one matching neither glasses renderer, opens the GlassesFixView puzzle, which
    /// applies the glasses only on success.
    /// </summary>
    private void OnGlassesEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        if (npc.CheckNpc(col) == "Man")
        {
            npc.WearGlasses(col);
            showToolParticles(col.bounds.center);
            tool.drag.enabled = false;
            tool.drag.BackImmediate();
            // A second fit finishes the tool; the first fit instead clears the matching entry in
            // tool.colliders and increments the counter.
            if (glassFinishNum > 0)
            {
                tool.finishTool();
            }
            else
            {
                for (int i = 0; i < tool.colliders.Length; i++)
                {
                    if (col == tool.colliders[i])
                    {
                        tool.colliders[i] = null;
                    }
                }
                glassFinishNum++;
            }
            AudioManager.Instance.PlaySoundEffect("UI/Click");
        }
        else
        {
            // The drop position is captured before BackImmediate, as in the popcorn view.
            var glassesPos = tool.transform.position;
            tool.drag.enabled = false;
            tool.drag.BackImmediate();
            string path = "PopView/GlassesFixView";
            var go = Instantiate(Resources.Load<GameObject>(path));
            go.transform.SetParent(uiCanvas, false);
            var view = go.transform.GetComponent<GlassesFixView>();
            // Runs the same two-fit counting as the direct branch, but only after the puzzle
            // succeeds.
            view.OnSuccess += () =>
            {
                npc.WearGlasses(col);
                showToolParticles(col.bounds.center);
                if (glassFinishNum > 0)
                {
                    tool.finishTool();
                }
                else
                {
                    for (int i = 0; i < tool.colliders.Length; i++)
                    {
                        if (col == tool.colliders[i])
                        {
                            tool.colliders[i] = null;
                        }
                    }
                    glassFinishNum++;
                }
            };
            view.OnCloseEnd += () =>
            {
                Destroy(view.gameObject);
            };
            view.show(glassesPos);
        }
    }

    #endregion

    #region hornTool

    /// <summary>
    /// Disables dragging first so the tool cannot be grabbed during the timed sequence.
    /// </summary>
    void OnHornEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        tool.drag.enabled = false;
        StartCoroutine(DoHornEnterZone(tool, col));
    }

    /// <summary>
    /// Moves the horn to 0.5 left of and 0.25 below the collider's centre in 0.2 s, then plays
    /// particles and sound; 0.5 s later the sleeper wakes, after another 0.5 s the NPCs smile and
    /// the horn returns, and the tool finishes about 1.7 s after the drop.
    /// </summary>
    IEnumerator DoHornEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        yield return tool.transform
            .DOMove(col.bounds.center + new Vector3(-0.5f, -0.25f, 0), 0.2f)
            .WaitForCompletion();
        npc.PlayHornParticles();
        AudioManager.Instance.PlaySoundEffect("Lv5/horn");
        yield return new WaitForSeconds(0.5f);
        npc.WakeSleepyMan();
        yield return new WaitForSeconds(0.5f);
        npc.SetAniSmail();
        tool.drag.BackPosition();
        yield return new WaitForSeconds(0.5f);
        tool.finishTool();
    }

    #endregion

    #region heartTool

    /// <summary>
    /// As with the horn, dragging stays off for the whole coroutine.
    /// </summary>
    void OnHeartEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        tool.drag.enabled = false;
        StartCoroutine(DoHeartEnterZone(tool, col));

    }

    /// <summary>
    /// Shrinks the heart to zero in 0.3 s, plays the NPC heart animations, then waits 8 s before
    /// returning and finishing the tool.
    /// </summary>
    IEnumerator DoHeartEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        yield return tool.transform
            .DOScale(Vector3.zero, 0.3f)
            .WaitForCompletion();
        npc.SetAniHeart();
        yield return new WaitForSeconds(8f);
        // The tool is at zero scale at this point, so the back effect is switched to TweenScale
        // before BackPosition.
        tool.drag.backEffect = UGUIDrag.DragBackEffect.TweenScale;
        tool.drag.BackPosition();
        yield return new WaitForSeconds(0.5f);
        tool.finishTool();
    }
    #endregion
}
