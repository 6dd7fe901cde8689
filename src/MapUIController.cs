/*
 * Runs the level-select map. Start waits for resource preloading, marks the level just finished
 * (taken from GameData.ToCompleteId) as complete and may show a rating prompt. Init then wires the
 * quit and story buttons, sets each LevelInfo's lock state from MaxAvailableId and starts
 * checkLevelComplete. If a level was just finished, that coroutine re-enables clicks after about a
 * second and unlocks and highlights the next level. A level click goes through selectLevel and
 * OnCharacterMoveEnd to gotoLevel, which disables the controller so only one scene change starts.
 * Messenger events can unlock every level or stop audio.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MapUIController : UIController
{
    static bool FIRST_IN_MAP = true;

    /// <summary>
    /// A level id queued by GO_LEVEL before the map starts. Init moves it into m_gotoLevelId and
    /// resets it to 0, so it applies to one visit only.
    /// </summary>
    private static int M_GO_LEVEL = 0;
    public static void GO_LEVEL(int level)
    {
        M_GO_LEVEL = level;
    }

    public Transform levelBtns;
    public GameObject storyBtn;

    /// <summary>
    /// The id of the level just completed, read from GameData when the map starts; 0 means none.
    /// While it is positive, clicks stay blocked from Init until checkLevelComplete's one-second
    /// wait ends.
    /// </summary>
    private int m_toCompleteId = 0;

    private LevelInfo[] m_levelInfos;

    private int m_gotoLevelId = 0;
    private LevelInfo m_slectLevelInfo;

    private bool m_clickEnable = true;

    private CharacterAction m_characterAction = CharacterAction.None;
    /// <summary>
    /// Tells OnCharacterMoveEnd what to do with m_slectLevelInfo. Only GoLevel leads to a scene
    /// change there.
    /// </summary>
    private enum CharacterAction
    {
        None,
        GoLevel,
        UnlockLevel
    }

    /// <summary>
    /// Each listener added here is removed in OnDisable with the same handler, so repeated enable
    /// and disable cycles do not stack subscriptions.
    /// </summary>
    protected override void OnEnable()
    {
        Messenger.AddListener("event_unlock_levels", UnLockLevels);
        Messenger.AddListener("event_unlock_full", UnLockFull);
        Messenger.AddListener("event_replace_scene", onChangeScene);
        Messenger.AddListener("event_ui_disappear_effect", OnUIDisAppear);

        PopUpManager.Instance.OnAdded += OnViewAdded;
        PopUpManager.Instance.OnRemoved += OnViewRemoved;
    }

    protected override void OnDisable()
    {
        Messenger.RemoveListener("event_unlock_levels", UnLockLevels);
        Messenger.RemoveListener("event_unlock_full", UnLockFull);
        Messenger.RemoveListener("event_replace_scene", onChangeScene);
        Messenger.RemoveListener("event_ui_disappear_effect", OnUIDisAppear);

        // This also runs when goHome or gotoLevel set enabled to false, because Unity calls
        // OnDisable then, so pop-ups are cleared before the scene change.
        PopUpManager.Instance.removeAll();

        PopUpManager.Instance.OnAdded -= OnViewAdded;
        PopUpManager.Instance.OnRemoved -= OnViewRemoved;
    }

    private void UnLockLevels()
    {
        // The limit is raised to the last level first, so later id checks treat every level as
        // available. Only buttons still showing the locked sprite are then switched.
        GameData.Instance.setMaxAvailableId(GameData.Instance.MaxLevelNum);
        foreach (var item in m_levelInfos)
        {
            if (item.Locked)
            {
                unlockLevel(item);
            }
        }
    }

    private void UnLockFull()
    {
        this.UnLockLevels();
    }

    private void onChangeScene()
    {
        AudioManager.Instance.StopAll();
    }

    protected override void Start()
    {
        // All setup waits for this callback, so Init and checkLevelComplete run only after
        // preloading.
        PreLoadResourcesManager.Instance.StartPreLoad(delegate ()
        {
            m_toCompleteId = GameData.Instance.ToCompleteId;
            // The id is consumed and reset to 0, so a later visit to the map does not complete the
            // same level again.
            GameData.Instance.ToCompleteId = 0;
            if (m_toCompleteId > 0)
            {
                GameData.Instance.completeLevel(m_toCompleteId, 1);
                // Example: with MaxAvailableId 3 and LevelCompleteTimes 6, the prompt shows and
                // Init waits for its callback; with 7 completions, Init runs at once.
                if (GameData.Instance.MaxAvailableId > 2 && m_toCompleteId > 0 && GameData.Instance.LevelCompleteTimes % 3 == 0)
                {
                    RateUS.ShowRateUS(GameObject.Find("TopCanvas").transform, RateUS.RateUSType.ByAuto, () =>
                    {
                        Init();
                    });
                }
                else
                {
                    Init();
                }
            }
            else
            {
                Init();
            }
        });
    }

    private void Init()
    {
        if (m_toCompleteId > 0)
        {
            m_clickEnable = false;
        }

        m_gotoLevelId = M_GO_LEVEL;
        M_GO_LEVEL = 0;

        this.publicBtnListController.OnQuit += this.quitPage;

        EventTriggerListener.Get(this.storyBtn).OnDown += delegate (GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
        {
            MySceneManager.Instance.replaceSceneNoAds("StoryPage");
        };

        // Buttons are collected from levelBtns's children in hierarchy order. ShowLevelEffect
        // indexes this array by level id minus one.
        m_levelInfos = levelBtns.GetComponentsInChildren<LevelInfo>();
        initLevels();

        StartCoroutine(checkLevelComplete());
    }

    protected override void quitPage()
    {
        ConfirmPopUpController confirmPopUpController = ConfirmPopUpController.CreateAlert();
        // Only a true result leaves the map; a false result keeps the map as it is.
        confirmPopUpController.Show("Are you sure you want to return to the home page?", (bool result) => {
            if (result)
            {
                goHome();
            }
        });
    }

    private LevelInfo getLevelInfo(int levelId)
    {
        foreach (var item in m_levelInfos)
        {
            if (item.levelId == levelId)
            {
                return item;
            }
        }
        return null;
    }



    IEnumerator checkLevelComplete()
    {
        // Waits until the end of the frame, then shows the UI buttons and plays the rope sound.
        // The one-second wait comes before any unlock effect.
        yield return new WaitForEndOfFrame();

        UIButton.ShowUIButton();

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        yield return new WaitForSeconds(1);

        if (m_toCompleteId > 0)
        {
            m_clickEnable = true;
            ShowLevelEffect();
        }

    }

    private void initLevels()
    {
        foreach (var item in m_levelInfos)
        {
            EventTriggerListener eventListener = EventTriggerListener.Get(item.gameObject);
            // Every button reports pointer-down to OnClickLevel, which does its own filtering of
            // locked buttons and blocked clicks.
            eventListener.OnDown += this.OnClickLevel;

            // Example: with MaxAvailableId 3, ids 1 to 3 show unlocked and ids 4 and above show
            // locked.
            if (item.levelId > GameData.Instance.MaxAvailableId)
            {
                item.showLocked(true);
            }
            else
            {
                item.showLocked(false);
            }
        }
    }

    private void ShowLevelEffect()
    {
        // A new level unlocks only when the finished level is the highest unlocked one and not the
        // last. Example: with MaxAvailableId 3 and MaxLevelNum 5, finishing level 3 raises the
        // limit to 4, so element 3 (level 4) unlocks, gets the effect and pulses; replaying level
        // 2 changes nothing.
        if (m_toCompleteId == GameData.Instance.MaxAvailableId && m_toCompleteId < GameData.Instance.MaxLevelNum)
        {
            GameData.Instance.setMaxAvailableId(m_toCompleteId + 1);
            var levelInfo = m_levelInfos[m_toCompleteId + 1 - 1];
            levelInfo.showLocked(false);

            GameObject effect = GameObject.Instantiate(Resources.Load<GameObject>("5clickLevel"));
            effect.transform.SetParent(levelInfo.transform, false);
            effect.transform.position = levelInfo.transform.position;

            // Yoyo pulse to 1.1 times the scale over 0.5 s; -1 loops set no limit on repeats.
            levelInfo.transform.DOScale(Vector3.one * 1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        }
    }

    private void OnClickLevel(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Ignores clicks while they are blocked and after gotoLevel or goHome has disabled the
        // controller.
        if (!m_clickEnable || !this.enabled)
            return;

        LevelInfo levelInfo = go.GetComponent<LevelInfo>();
        if (levelInfo == null || levelInfo.levelId == 0)
            return;

        // The id test allows one level past MaxAvailableId, but initLevels shows that level as
        // locked. The Locked flag therefore excludes it unless something has unlocked it.
        if (levelInfo.levelId <= GameData.Instance.MaxAvailableId + 1 && !levelInfo.Locked)
        {
            selectLevel(levelInfo);

            GameObject effect = GameObject.Instantiate(Resources.Load<GameObject>("5clickLevel"));
            effect.transform.SetParent(levelInfo.transform, false);
            effect.transform.position = levelInfo.transform.position;
        }
    }

    private void unlockLevel(LevelInfo levelInfo)
    {
        levelInfo.showLocked(false);
    }

    private void selectLevel(LevelInfo levelInfo)
    {
        // Clicks stay blocked from here on, because the selection leads straight into gotoLevel.
        m_clickEnable = false;

        m_characterAction = CharacterAction.GoLevel;
        m_slectLevelInfo = levelInfo;
        // Called directly, so the scene change is requested before the voice clip below plays.
        OnCharacterMoveEnd();

        string f = null;
        // Levels 1 to 5 each have a voice clip under LvMap; any other id plays no sound.
        switch (levelInfo.levelId)
        {
            case 1:
                f = "LvMap/lv1";
                break;
            case 2:
                f = "LvMap/lv2";
                break;
            case 3:
                f = "LvMap/lv3";
                break;
            case 4:
                f = "LvMap/lv4";
                break;
            case 5:
                f = "LvMap/lv5";
                break;
            default:
                break;
        }

        if (!string.IsNullOrEmpty(f))
        {
            AudioManager.Instance.PlaySoundEffect(f);
        }
    }

    private void selectLevelUnlock(LevelInfo levelInfo)
    {
        m_clickEnable = false;

        m_characterAction = CharacterAction.UnlockLevel;
        m_slectLevelInfo = levelInfo;
        OnCharacterMoveEnd();
    }



    private void OnCharacterMoveEnd()
    {
        // UnlockLevel and None do nothing here.
        if (m_characterAction == CharacterAction.GoLevel && m_slectLevelInfo != null)
        {
            gotoLevel(m_slectLevelInfo.levelId);
        }
    }

    IEnumerator gotoLevelDelay(LevelInfo levelInfo, float delay)
    {
        yield return new WaitForSeconds(delay);
        gotoLevel(levelInfo.levelId);
    }

    private void goHome()
    {
        // The enabled check makes goHome and gotoLevel one-shot: the first call disables the
        // controller, and later calls of either do nothing.
        if (this.enabled)
        {
            this.enabled = false;

            m_clickEnable = false;
            MySceneManager.Instance.replaceSceneNoAds("HomePage", true, 1.5f);
        }
    }

    private void gotoLevel(int levelId)
    {
        if (this.enabled)
        {
            this.enabled = false;
            GameData.Instance.CurrentLevelId = levelId;

            // LevelScenes is indexed from zero, so level 1 uses LevelScenes[0]. levelId must be
            // between 1 and the array's length.
            string sceneName = MySceneManager.LevelScenes[levelId - 1];

            MySceneManager.Instance.replaceSceneNoAds(sceneName, true, 1.5f);
        }
    }

    private void OnViewAdded(Transform view)
    {
    }

    private void OnViewRemoved(Transform view)
    {
    }

    private void OnUIDisAppear()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
    }
}
