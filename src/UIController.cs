using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Base of the level screens, the map and the next-app teaser. A level runs showBook (behind the
/// locked-level overlay) → StartGame → InitLevel; every finished tool comes back through
/// toolFinished → onToolDone, and the last one ends the level with delayLevelDone.
/// </summary>
public class UIController : BaseLoad
{
    public const string MapScene = "MapPage";
    public const string NextAppScene = "NextApp";

    public Transform uiCanvas;
    public ToolsPlate toolsPlate;
    public PublicBtnListController publicBtnListController;
    public GameObject book;
    public GameObject btnSkip;
    public ReplayController replayController;

    protected List<BaseTool[]> toolsList = new List<BaseTool[]>();
    protected int toolsTotalCount;
    protected Dictionary<string, bool> toolsFinishedDic = new Dictionary<string, bool>();
    protected int toolsFinishedCount;
    protected List<StoryAnimationTalk> storyTalk = new List<StoryAnimationTalk>();

    private bool m_levelDone = false;
    private Coroutine m_talk;
    private Action m_onSkip;

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// A screen that keeps this Start has no story book: its level starts at once.
    /// </summary>
    protected virtual void Start()
    {
        hookButtons();
        StartGame();
    }

    private void hookButtons()
    {
        if (publicBtnListController != null)
            publicBtnListController.OnQuit += quitPage;
        if (replayController != null)
            replayController.OnClickReplay += replay;
    }

    /// <summary>
    /// A locked level shows the lock overlay first; the book goes on only once the overlay is
    /// removed (by what UnlockManager counts), and its quit goes back to the map.
    /// </summary>
    protected void showBook(int levelId, string storySoundPath, float delayTime, float endTime)
    {
        hookButtons();
        if (UnlockManager.instance.isLevelLocked(levelId))
        {
            SceneLockedController.Show(MySceneManager.LevelScenes[levelId - 1], () =>
            {
                backToMap(false);
            }, () =>
            {
                StartCoroutine(playBook(storySoundPath, delayTime, endTime));
            });
            return;
        }
        StartCoroutine(playBook(storySoundPath, delayTime, endTime));
    }

    IEnumerator playBook(string storySoundPath, float delayTime, float endTime)
    {
        book.SetActive(true);
        book.transform.localScale = Vector3.zero;
        book.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("LvStory/book");
        AudioManager.Instance.PlayMusic(storySoundPath, 1f, false);

        yield return new WaitForSeconds(delayTime);

        book.transform.DOScale(Vector3.zero, endTime).SetEase(Ease.InBack);
        yield return new WaitForSeconds(endTime);
        book.SetActive(false);

        StartGame();
    }

    public virtual void StartGame()
    {
        InitLevel();
    }

    /// <summary>
    /// Each child of the tool plate that holds tools is one entry of toolsList; the level is done
    /// when every entry has reported a finished tool.
    /// </summary>
    protected virtual void InitLevel()
    {
        toolsList.Clear();
        foreach (Transform slot in toolsPlate.transform)
        {
            BaseTool[] tools = slot.GetComponentsInChildren<BaseTool>(true);
            if (tools.Length > 0)
                toolsList.Add(tools);
        }
        toolsTotalCount = toolsList.Count;
        toolsFinishedDic.Clear();
        toolsFinishedCount = 0;

        toolsPlate.PopTools();
    }

    public void toolFinished(BaseTool tool)
    {
        onToolDone(tool);
    }

    protected virtual void onToolDone(BaseTool tool)
    {
        bool isMyTool = false;
        foreach (BaseTool[] tools in toolsList)
        {
            if (Array.IndexOf(tools, tool) >= 0)
                isMyTool = true;
        }
        if (!isMyTool || isToolFinished(tool.toolName))
            return;

        toolsFinishedDic[tool.toolName] = true;
        toolsFinishedCount++;
        publicBtnListController.UpdateCheckList(tool.toolName, true);

        if (toolsFinishedCount == toolsTotalCount)
            delayLevelDone(2f);
    }

    protected bool isToolFinished(string toolName)
    {
        return toolsFinishedDic.ContainsKey(toolName) && toolsFinishedDic[toolName];
    }

    protected void showToolParticles(Vector3 pos)
    {
        GameObject particle = Instantiate(Resources.Load<GameObject>("1toolstar"));
        particle.transform.SetParent(uiCanvas, false);
        particle.transform.position = pos;
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

    /// <summary>
    /// Ends the level once: after the delay it is marked for the map to complete, then the map
    /// loads, or the next-app teaser after the last level.
    /// </summary>
    protected void delayLevelDone(float delay)
    {
        if (m_levelDone)
            return;
        m_levelDone = true;
        StartCoroutine(levelDone(delay));
    }

    IEnumerator levelDone(float delay)
    {
        yield return new WaitForSeconds(delay);
        GameData.Instance.ToCompleteId = GameData.Instance.CurrentLevelId;
        if (GameData.Instance.CurrentLevelId == GameData.Instance.MaxLevelNum)
            MySceneManager.Instance.replaceSceneNoAds(NextAppScene);
        else
            backToMap(true);
    }

    protected void backToMap(bool showLoading)
    {
        MySceneManager.Instance.replaceSceneNoAds(MapScene, showLoading, 0f);
    }

    public void replay()
    {
        MySceneManager.Instance.replaceSceneNoAds(SceneManager.GetActiveScene().name);
    }

    protected virtual void quitPage()
    {
        ConfirmPopUpController.CreateAlert().Show("Are you sure you want to return to the map?", (bool result) =>
        {
            if (result)
                backToMap(false);
        });
    }

    /// <summary>
    /// Plays the queued storyTalk lines in the talk box, each after its delay and for its
    /// duration, then empties the queue, hides the box if asked and calls onEnd.
    /// </summary>
    protected void PlayStoryTalk(bool hideAtEnd, Action onEnd)
    {
        m_talk = StartCoroutine(playStoryTalk(hideAtEnd, onEnd));
    }

    IEnumerator playStoryTalk(bool hideAtEnd, Action onEnd)
    {
        TalkUIController talk = TalkUIController.Create();
        for (int i = 0; i < storyTalk.Count; i++)
        {
            StoryAnimationTalk line = storyTalk[i];
            yield return new WaitForSeconds(line.delay);
            if (line.side == StoryAnimationTalk.Side.Left)
                talk.ShowLeft(line.text, line.soundPath, line.avatar, line.nameSprite, line.showAvatar);
            else
                talk.ShowRight(line.text, line.soundPath, line.avatar, line.nameSprite, line.showAvatar);
            yield return new WaitForSeconds(line.duration);
        }
        storyTalk.Clear();
        m_talk = null;
        if (hideAtEnd)
            talk.Hide();
        if (onEnd != null)
            onEnd();
    }

    /// <summary>
    /// Shows the Skip button; its first press stops the story talk and runs onSkip, once.
    /// </summary>
    protected void ShowSkip(Action onSkip)
    {
        m_onSkip = onSkip;
        btnSkip.SetActive(true);
        EventTriggerListener.Get(btnSkip).OnDown += OnClickSkip;
    }

    private void OnClickSkip(GameObject go, PointerEventData eventData)
    {
        EventTriggerListener.Get(btnSkip).OnDown -= OnClickSkip;
        btnSkip.SetActive(false);
        if (m_talk != null)
        {
            StopCoroutine(m_talk);
            m_talk = null;
        }
        storyTalk.Clear();
        if (TalkUIController.instance != null)
            TalkUIController.instance.SkipTalk();

        Action onSkip = m_onSkip;
        m_onSkip = null;
        if (onSkip != null)
            onSkip();
    }
}
