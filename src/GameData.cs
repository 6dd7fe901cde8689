using UnityEngine;

/// <summary>
/// The player's save. Every value lives in PlayerPrefs and is read and written there on each
/// access, so a fresh PlayerPrefs is a fresh save.
/// </summary>
public class GameData
{
    private const string KEY_INITED = "GameData_Inited";
    private const string KEY_CURRENT_LEVEL = "GameData_CurrentLevelId";
    private const string KEY_MAX_AVAILABLE = "GameData_MaxAvailableId";
    private const string KEY_TO_COMPLETE = "GameData_ToCompleteId";
    private const string KEY_COMPLETE_TIMES = "GameData_LevelCompleteTimes";
    private const string KEY_LEVEL_COMPLETE = "GameData_LevelComplete_";

    private static GameData m_instance;

    public static GameData Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameData();
            }
            return m_instance;
        }
    }

    GameData()
    {
    }

    public int MaxLevelNum
    {
        get { return 5; }
    }

    public void loadDatas()
    {
        Debug.Log("GameData: max available level " + MaxAvailableId + ", levels completed " + LevelCompleteTimes + " times");
    }

    public bool isFirstRun()
    {
        return PlayerPrefs.GetInt(KEY_INITED, 0) != 1;
    }

    /// <summary>
    /// A new save: level 1 open and current, no level complete, nothing pending.
    /// </summary>
    public void initGameData()
    {
        for (int i = 1; i <= MaxLevelNum; i++)
        {
            PlayerPrefs.SetInt(KEY_LEVEL_COMPLETE + i, 0);
        }
        PlayerPrefs.SetInt(KEY_MAX_AVAILABLE, 1);
        PlayerPrefs.SetInt(KEY_CURRENT_LEVEL, 1);
        PlayerPrefs.SetInt(KEY_TO_COMPLETE, 0);
        PlayerPrefs.SetInt(KEY_COMPLETE_TIMES, 0);
        PlayerPrefs.SetInt(KEY_INITED, 1);
        PlayerPrefs.Save();
    }

    public int CurrentLevelId
    {
        get { return PlayerPrefs.GetInt(KEY_CURRENT_LEVEL, 1); }
        set
        {
            PlayerPrefs.SetInt(KEY_CURRENT_LEVEL, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The highest level the player may enter: every level once a levels or full pack is owned.
    /// </summary>
    public int MaxAvailableId
    {
        get
        {
            if (UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isLevelsUnlocked)
            {
                return MaxLevelNum;
            }
            return PlayerPrefs.GetInt(KEY_MAX_AVAILABLE, 1);
        }
    }

    public void setMaxAvailableId(int levelId)
    {
        PlayerPrefs.SetInt(KEY_MAX_AVAILABLE, levelId);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The level just finished, set when a level ends and consumed by the map; 0 when none.
    /// </summary>
    public int ToCompleteId
    {
        get { return PlayerPrefs.GetInt(KEY_TO_COMPLETE, 0); }
        set
        {
            PlayerPrefs.SetInt(KEY_TO_COMPLETE, value);
            PlayerPrefs.Save();
        }
    }

    public int LevelCompleteTimes
    {
        get { return PlayerPrefs.GetInt(KEY_COMPLETE_TIMES, 0); }
    }

    /// <summary>
    /// value 1 marks the level complete and counts one more completion; 0 clears it.
    /// </summary>
    public void completeLevel(int levelId, int value)
    {
        PlayerPrefs.SetInt(KEY_LEVEL_COMPLETE + levelId, value);
        if (value == 1)
        {
            PlayerPrefs.SetInt(KEY_COMPLETE_TIMES, LevelCompleteTimes + 1);
        }
        PlayerPrefs.Save();
    }
}
