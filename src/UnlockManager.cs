/*
 * Keeps purchase unlock flags and per-item unlock records in PlayerPrefs behind a lazily created
 * singleton. loadData copies the saved flags into fields, and each property setter writes its flag
 * back and saves at once. Islocked decides whether content is locked from those flags and then a
 * per-id record. SaveUnlock writes that record either as a permanent marker or as a timestamp that
 * opens the item for 24 hours, and isLevelLocked applies this to levels.
 */
using System;
using UnityEngine;

public class UnlockManager
{
    public enum UnLockTime
    {
        None,
        UnLockOnce,
        UnLockInTime,
    }
    #region add iap id here
    public const string EVENT_UNLOCK_TOOLS = "event_unlock_tools";
    public const string EVENT_UNLOCK_LEVELS = "event_unlock_levels";
    public const string EVENT_UNLOCK_ADS = "event_unlock_ads";
    public const string EVENT_UNLOCK_FULL = "event_unlock_full";

    /// <summary>
    /// All flags read false until loadData runs, whatever is saved.
    /// </summary>
    private bool m_isFullUnlocked = false;
    private bool m_isToolsUnlocked = false;
    private bool m_isLevelsUnlocked = false;
    private bool m_isAdsUnlocked = false;

    public bool isFullUnlocked
    {
        get { return m_isFullUnlocked; }
        set
        {
            m_isFullUnlocked = value;
            if (m_isFullUnlocked)
            {
                PlayerPrefs.SetInt(AppConfigs.Iapid_Full, 1);
            }
            else
            {
                PlayerPrefs.SetInt(AppConfigs.Iapid_Full, 0);

            }
            PlayerPrefs.Save();
        }
    }
    public bool isToolsUnlocked
    {
        get { return m_isToolsUnlocked; }
        set
        {
            m_isToolsUnlocked = value;
            if (m_isToolsUnlocked)
            {
                PlayerPrefs.SetInt(AppConfigs.Iapid_Tools, 1);
            }
            else
            {
                PlayerPrefs.SetInt(AppConfigs.Iapid_Tools, 0);
            }
            PlayerPrefs.Save();
        }
    }
    public bool isLevelsUnlocked
    {
        get { return m_isLevelsUnlocked; }
        set
        {
            m_isLevelsUnlocked = value;
            if (m_isLevelsUnlocked)
            {
                PlayerPrefs.SetInt(AppConfigs.Iapid_Levels, 1);
            }
            else
            {
                PlayerPrefs.SetInt(AppConfigs.Iapid_Levels, 0);
            }
            PlayerPrefs.Save();
        }
    }
    public bool isAdsUnlocked
    {
        get { return m_isAdsUnlocked; }
        set
        {
            m_isAdsUnlocked = value;
            if (m_isAdsUnlocked)
            {
                PlayerPrefs.SetInt(AppConfigs.Iapid_Ads, 1);
            }
            else
            {
                PlayerPrefs.SetInt(AppConfigs.Iapid_Ads, 0);
            }
            PlayerPrefs.Save();
        }
    }

    #endregion

    private static UnlockManager m_instance;

    UnlockManager()
    {

    }

    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    public void loadData()
    {
        // Only a stored 1 counts as unlocked, and a missing key reads as 0. Fields are set
        // directly, so loading writes nothing back.
        m_isFullUnlocked = PlayerPrefs.GetInt(AppConfigs.Iapid_Full, 0) == 1 ? true : false;
        m_isToolsUnlocked = PlayerPrefs.GetInt(AppConfigs.Iapid_Tools, 0) == 1 ? true : false;
        m_isLevelsUnlocked = PlayerPrefs.GetInt(AppConfigs.Iapid_Levels, 0) == 1 ? true : false;
        m_isAdsUnlocked = PlayerPrefs.GetInt(AppConfigs.Iapid_Ads, 0) == 1 ? true : false;
    }


    #region Unlock lock
    public bool Islocked(UnLockTime unlockTime, string lockId,MiniShopController.ShopType shopType)
    {
        //unlock all
        if (m_isFullUnlocked)
        {
            return false;
        }

        // Checks run in order and the first match unlocks: full unlock, then the levels or tools
        // purchase for the matching shop type, then an empty id, then the per-id record. The ads
        // flag is not consulted here.
        if (shopType == MiniShopController.ShopType.Levels && m_isLevelsUnlocked)
        {
            return false;
        }

        if (shopType == MiniShopController.ShopType.Tools && m_isToolsUnlocked)
        {
            return false;
        }

        if (string.IsNullOrEmpty(lockId))
        {
            return false;
        }

        // UnLockTime.None skips both record checks, so it ends locked unless an earlier check
        // unlocked it.
        if (unlockTime == UnLockTime.UnLockOnce)
        {
            if (PlayerPrefs.GetInt(lockId, 0) == 1)
            {
                return false;
            }
        }
        else if (unlockTime == UnLockTime.UnLockInTime)
        {
            if (PlayerPrefs.HasKey(lockId))
            {
                // The key holds DateTime ticks of 100 ns each. Multiplying by 1e-7 gives seconds,
                // and dividing by 3600 gives hours. A record saved 10 hours ago gives 36000 s,
                // which is 10 hours, under 24, so the item is unlocked.
                long hasPlayTime = long.Parse(PlayerPrefs.GetString(lockId));
                Debug.Log($"NORSAREN: {hasPlayTime}   {(((DateTime.Now.Ticks - hasPlayTime) * (1e-7f)) / (60*60))}");
                if (((DateTime.Now.Ticks - hasPlayTime) * (1e-7f)/(60*60)) < 24)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public void SaveUnlock(UnLockTime unlockTime, string lockId)
    {
        if (!string.IsNullOrEmpty(lockId))
        {
            if (unlockTime == UnLockTime.UnLockOnce)
            {
                PlayerPrefs.SetInt(lockId, 1);
                PlayerPrefs.Save();
            }
            else if (unlockTime == UnLockTime.UnLockInTime)
            {
                // Saving again restarts the 24-hour window from now.
                PlayerPrefs.SetString(lockId, DateTime.Now.Ticks.ToString());
                PlayerPrefs.Save();
            }
        }
    }

    public bool isLevelLocked(int levelId)
    {
        // Ids below MaxAvailableId are always open. From there on, the level's scene name at index
        // levelId - 1 is used as a timed lock key. With MaxAvailableId 3, levels 1 and 2 are open
        // and level 3 checks LevelScenes[2].
        if(levelId < GameData.Instance.MaxAvailableId)
        {
            return false;
        }

        return Islocked(UnLockTime.UnLockInTime, MySceneManager.LevelScenes[levelId -1], MiniShopController.ShopType.Levels);
    }
    #endregion
}
