/*
 * Runs the ward-room level. The player uses five tools on patients: swab, X-ray, hematomanometer,
 * flower and milkshake. onToolDone counts each tool found in toolsList once, and when the count
 * reaches toolsTotalCount it plays the closing story dialogue. X-ray success slides a plate on
 * screen. Hovering the plaster bandage slides the plate back off and opens a plaster view, whose
 * close hands the result to WardRoomNpc and finishes the X-ray tool. The flower and milkshake
 * tools open their own pop-up views, and the hematomanometer is swapped for a three-press pump
 * sequence.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WardRoomController : UIController
{
    public SecondTools secondTools;

    [Header("Tool")]
    public WardRoomSwabTool swabTool;
    public WardRoomXRayTool xrayTool;
    public CollisionEnterTool hematomanometerTool;
    public CollisionEnterTool flowerTool;
    public CollisionEnterTool milkshakeTool;

    [Header("Npc")]
    public WardRoomNpc npc;
    public Animator girl1;
    public Spine.Unity.SkeletonAnimation girl2;
    public Spine.Unity.SkeletonAnimation man;

    [Header("Other")]
    public Transform hurtLeg;
    public Transform plate;
    public SpriteCollisionTriggerTool plasterBandageTool;
    public SpriteRenderer plaster;
    public Transform hematomanometerContainer;
    public CollisionClickTool hematomanometerBtn;
    public Spine.Unity.SkeletonAnimation hematomanometer;

    [Header("Story")]
    public Sprite haleyName;
    public Sprite evelynName;
    public Sprite jasonName;

    /// <summary>
    /// Counts presses of the hematomanometer button and picks which pump animation plays (0, 1 or
    /// 2). It is reset to 0 whenever the tool enters its zone.
    /// </summary>
    int tip;
    /// <summary>
    /// Finger hint over the pump button. It is created only while this is null, so later presses
    /// and zone entries reuse the first one.
    /// </summary>
    private FingerTips m_finger;

    protected override void Start()
    {
        // Parks the plate 3 units right of the screen's middle-right edge, keeping its y and z.
        // OnPlasterBandageHover slides it back to the same x, so it stays hidden until the X-ray
        // succeeds.
        Vector2 plateHidePos = Native2dScreenUtil.GetScreenMiddleRight ()+Vector2.right * 3;
        plate.transform.position = new Vector3 (plateHidePos.x, plate.transform.position.y, plate.transform.position.z);

        // The pump container is hidden and the level's story book shown only after preloading
        // completes.
        PreLoadResourcesManager.Instance.StartPreLoad(() =>
        {
            hematomanometerContainer.gameObject.SetActive(false);

            showBook(GameData.Instance.CurrentLevelId, "Lv1/lv1story", 10f, 1f);
        });
    }

    protected override void InitLevel()
    {
        base.InitLevel();

        // Handlers are attached with +=, so each call of InitLevel adds another set to every tool.
        swabTool.OnFinished += (tool) =>
        {
            showToolParticles(girl1.transform.position);
            // Turning off drag keeps the swab from being moved once it has finished.
            tool.drag.enabled = false;
        };

        // Success and finish are separate steps. Success only brings in the plate, and finishTool
        // is called later when the plaster view closes.
        xrayTool.OnSuccess += OnXRaySuccess;
        xrayTool.OnFinished += (tool) =>
        {
            showToolParticles(hurtLeg.position);
            tool.drag.enabled = false;
        };

        hematomanometerTool.OnEnterZone += OnHematomanometerEnterZone;
        // Unlike the other tools, this finish shows no particles here; the pump sequence shows
        // them before finishing the tool.
        hematomanometerTool.OnFinished += (tool) =>
        {
            tool.drag.enabled = false;
        };

        flowerTool.OnEnterZone += OnFlowerEnterZone;
        flowerTool.OnFinished += (tool) =>
        {
            showToolParticles(npc.flowerContainer.position);
        };

        milkshakeTool.OnEnterZone += OnMilkshakeEnterZone;
        milkshakeTool.OnFinished += (tool) =>
        {
            showToolParticles(npc.milkshakeContainer.position);
        };
    }

    /// <summary>
    /// Waits the given seconds, then finishes the tool unless the reference is null by then.
    /// </summary>
    IEnumerator delayFinish(BaseTool tool, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (tool != null)
        {
            tool.finishTool();
        }
    }

    /// <summary>
    /// Returns early for any tool not found in an array of toolsList, and for any name already
    /// marked finished, so a tool finishing twice counts once. If toolsTotalCount were 5, the fifth
    /// distinct name would make the count 5 and start PlayStoryAni exactly once.
    /// </summary>
    protected override void onToolDone(BaseTool tool)
    {
        bool isMyTool = false;
        foreach (var t in toolsList)
        {
            for (int i = 0; i < t.Length; i++)
            {
                if (t[i]==tool)
                {
                    isMyTool = true;
                    // This break leaves only the inner array loop; the outer loop still checks the
                    // remaining arrays.
                    break;
                }
            }
        }
        if (!isMyTool)
        {
            return;
        }

        string name = tool.toolName;
        if (isToolFinished(name))
        {
            return;
        }

        Debug.Log("toolDone-------------------->" + name);

        // Marking the name before counting is what makes isToolFinished reject repeats on later
        // calls.
        toolsFinishedDic[name] = true;
        toolsFinishedCount++;

        Debug.Log(toolsFinishedCount + " / " + toolsTotalCount);

        publicBtnListController.UpdateCheckList(name,true);

        if (toolsFinishedCount == toolsTotalCount)
        {
            StartCoroutine(PlayStoryAni());
        }
    }

    /// <summary>
    /// Waits 1 s, hides the tool plate, waits another 1 s, then queues five dialogue lines. It
    /// starts the dialogue and the NPC's story animation together. Both the dialogue's end callback
    /// and the skip button call delayLevelDone(0.5f).
    /// </summary>
    IEnumerator PlayStoryAni()
    {
        yield return new WaitForSeconds(1f);

        toolsPlate.HideTools(0f);

        yield return new WaitForSeconds(1f);

        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right,"Have a good rest, Haley you need it for a speedy recovery!", "Lv1/evelyn1", null, evelynName, false, 3.5f, 4.5f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "Goodbye my girl!", "Lv1/jason1", null, jasonName, false, 2.5f, 2.5f));

        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Left,"We still have an hour before first class in the afternoon, why don't we go to that cafe across the street? Let's go and grab some food to eat.", "Lv1/evelyn2", null, evelynName, false, 1.5f, 8f));
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right, "It sounds great!", "Lv1/jason2", null, jasonName, false, 3, 3));

        // The 16.5 on this final line matches the 16.5 s wait after girl1's Talk trigger in
        // WardRoomNpc.DoPlayStory.
        storyTalk.Add(new StoryAnimationTalk(StoryAnimationTalk.Side.Right,"Did I hear it wrong? Evelyn just invited Jason to the cafe, the romantic cafe across the street. I am not feeling good about this, my best friend and my boyfriend. OMG, I should follow them! Ouch!", "Lv1/haley1", null,haleyName, false, 1f, 16.5f));

        PlayStoryTalk(true, () =>
        {
            delayLevelDone(0.5f);
        });

        npc.PlayStory();
        // Skipping first stops the NPC story coroutine and freezes its animations, then ends the
        // level.
        ShowSkip(() =>
        {
            npc.StopStory();
            delayLevelDone(0.5f);
        });
    }

    void OnXRaySuccess()
    {
        AudioManager.Instance.PlaySoundEffect("UI/hd_fx_sys_popup", 1f, 0);
        // Slides the plate in to world x 0 over 1 s.
        plate.transform.DOMoveX(0, 1).SetEase(Ease.InBack);
        // Removing before adding leaves exactly one hover listener even if the X-ray reports
        // success more than once.
        plasterBandageTool.onHover.RemoveListener(OnPlasterBandageHover);
        plasterBandageTool.onHover.AddListener(OnPlasterBandageHover);
    }

    /// <summary>
    /// Shows the plaster opaque and hides the bandage so the hover cannot fire again. The plate
    /// then slides back to its hidden x, and the plaster view opens only when that tween completes.
    /// </summary>
    void OnPlasterBandageHover()
    {
        plaster.color = Color.white;
        plasterBandageTool.gameObject.SetActive(false);

        AudioManager.Instance.PlaySoundEffect("UI/hd_fx_sys_popup", 1f, 0);
        plate.transform.DOMoveX(Native2dScreenUtil.GetScreenMiddleRight().x + 3, 1).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // show view
            ShowPlasterView();
        });
    }

    /// <summary>
    /// Instantiates the view prefab from Resources under uiCanvas; passing false to SetParent keeps
    /// the prefab's local transform. Closing gives the view to npc.SetPlaster, finishes the X-ray
    /// tool and sets girl1's StandBy trigger. The view object is destroyed only after OnCloseEnd.
    /// </summary>
    void ShowPlasterView()
    {
        string resName = "PopView/PlasterView";
        GameObject obj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(resName));
        obj.transform.SetParent(uiCanvas,false);

        PlasterView view = obj.transform.GetComponent<PlasterView>();
        view.OnClose += (v) =>
        {
            npc.SetPlaster(v);

            xrayTool.finishTool();

            girl1.SetTrigger("StandBy");
        };
        view.OnCloseEnd += () =>
        {
            Destroy(view.gameObject);
        };
        view.show(hurtLeg.position);
    }

    /// <summary>
    /// Hides the dragged tool and shows the pump in its place. It subscribes the pump button and
    /// restarts the press count at 0.
    /// </summary>
    void OnHematomanometerEnterZone(CollisionEnterTool tool,Collider2D col)
    {
        tool.gameObject.SetActive(false);

        hematomanometerContainer.gameObject.SetActive(true);

        hematomanometerBtn.OnPastered += OnHematomanometerBtnClick;
        tip = 0;

        AudioManager.Instance.PlaySoundEffect("UI/Click", 1, 0);

        if (m_finger == null)
        {
            m_finger = FingerTips.Create(hematomanometerContainer);
            m_finger.showScale(hematomanometerBtn.transform.position, Vector3.one, Vector3.one * 0.7f, 0.3f, 4);
        }
    }

    /// <summary>
    /// The first press plays animation1 and the second plays animation1.5, each followed by a 2 s
    /// lockout. The third press plays animation2 and disables the button. When that animation
    /// completes, it shows particles, hides the pump, re-shows the tool with drag off, finishes it
    /// and sends it back to its start. tip increments on every press, including any beyond the
    /// third.
    /// </summary>
    void OnHematomanometerBtnClick(CollisionClickTool tool, Collider2D col)
    {
        AudioManager.Instance.PlaySoundEffect("Lv1/inflate_air_pump_6", 1, 0);

        switch (tip)
        {
            case 0:
                hematomanometer.state.SetAnimation(0, "animation1", false);

                StartCoroutine(HematomanometerBtnControll(tool));
                
                break;
            case 1:
                hematomanometer.state.SetAnimation(0, "animation1.5", false);

                StartCoroutine(HematomanometerBtnControll(tool));

                break;
            case 2:
                hematomanometer.state.SetAnimation(0, "animation2", false).Complete += (trackEntry) =>
                {
                    showToolParticles(hematomanometerContainer.position);

                    hematomanometerContainer.gameObject.SetActive(false);

                    hematomanometerTool.gameObject.SetActive(true);

                    hematomanometerTool.drag.enabled = false;

                    hematomanometerTool.finishTool();
                    hematomanometerTool.drag.BackPosition();
                };

                // The button is disabled here and is not re-enabled anywhere in this class.
                tool.enabled = false;

                break;
        }

        tip++;
    }

    /// <summary>
    /// Locks the pump button for 2 s so each animation plays before the next press. The finger hint
    /// is created only if none exists yet.
    /// </summary>
    IEnumerator HematomanometerBtnControll(CollisionClickTool tool)
    {
        tool.enabled = false;

        yield return new WaitForSeconds(2);

        tool.enabled = true;

        if (m_finger == null)
        {
            m_finger = FingerTips.Create(hematomanometerContainer);
            m_finger.showScale(hematomanometerBtn.transform.position, Vector3.one, Vector3.one * 0.7f, 0.3f, 4);
        }
    }

    /// <summary>
    /// Drag is stopped and the tool snapped back at once, so the view opens from the tool's resting
    /// position. Closing the view copies the arrangement to the NPC and finishes the flower tool.
    /// </summary>
    void OnFlowerEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        tool.drag.enabled = false;
        tool.drag.BackImmediate();


        string resName = "PopView/FlowerView";
        GameObject obj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(resName));
        obj.transform.SetParent(uiCanvas, false);

        FlowerView view = obj.transform.GetComponent<FlowerView>();
        view.OnClose += (v) =>
        {
            npc.SetFlower(v);

            flowerTool.finishTool();
        };
        view.OnCloseEnd += () =>
        {
            Destroy(view.gameObject);
        };
        view.show(flowerTool.transform.position);
    }

    /// <summary>
    /// The view's success only plays the drink sound and starts the NPC's glass animation. The tool
    /// is finished later, when npc.MilkshakeSuccess fires on that animation's completion. Each zone
    /// entry adds another MilkshakeSuccess handler.
    /// </summary>
    void OnMilkshakeEnterZone(CollisionEnterTool tool, Collider2D col)
    {
        tool.drag.enabled = false;
        tool.drag.BackImmediate();


        string resName = "PopView/MilkshakeView";
        GameObject obj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(resName));
        obj.transform.SetParent(uiCanvas, false);

        MilkShakeView view = obj.transform.GetComponent<MilkShakeView>();
        view.OnSuccess += () =>
        {
            AudioManager.Instance.PlaySoundEffect("Lv1/Drink", 1, 0);

            npc.DrinkMilkshake();
        };
        view.OnClose += () =>
        {
        };
        view.OnCloseEnd += () =>
        {
            Destroy(view.gameObject);
        };
        view.show(milkshakeTool.transform.position);

        npc.MilkshakeSuccess += () =>
        {
            tool.finishTool();
        };
    }
}
