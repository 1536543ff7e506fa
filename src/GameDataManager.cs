/*
 * Keeps the game's saved values in ObscuredPrefs, using the names of PrefsType members as keys.
 * Global values are stored under the bare member name. Per-level values add the level's
 * prefsSuffix to that name, and the dark variant adds DarkPrefsSuffix after it. The level helpers
 * turn a level ID into that suffix through LevelManager and build their unlock, completion and
 * count queries on the per-level getters. The launch type is worked out once per session, and
 * deleting every value raises DeletePrefsAfterLogOut.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameDataManager : MonoBehaviour
{
    private static GameDataManager instance = null;
    public static GameDataManager Instance
    {
        get
        {
            // Looks for an existing component in the scene first. Only if none is found does it
            // create a new GameObject and attach one, so later calls get the cached reference.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameDataManager)) as GameDataManager;
                if (instance == null)
                {
                    GameObject go = new GameObject("GameDataManager");
                    go.AddComponent<GameDataManager>();
                    instance = go.GetComponent<GameDataManager>();
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// The stored keys come from these member names through ToString, so renaming a member moves
    /// its value to a new key, and values saved under the old name are no longer read. The switches
    /// below decide which members are per-level, which are global ints and which are strings.
    /// </summary>
    public enum PrefsType
    {
        progress,
        bestBrickIndex,
        crowns,
        levelUnlocked,

        energyInfinite,
        currentEnergy,
        nextEnergyIncreaseTime,

        noAds,
        temporaryUnlocked,

        tutorialWasShown,
        maxCombo,
        isPerfectCombo,


        UserTotalGamesPlayed,
        UserFT_LevelsFinished,
        UserGameWons,
        UserGameLosts,
        UserLastGamePlayedDate,
        UserFirstGamePlayedDate,
        UserLongestCombo,

        ABLevelTest,
        ShowRateMePopupWasShown,

        AppVersion,
        ABGameDesignTest,
        FirstLaunchDay,
        LastRetentionSendDay,

        SessionNumber,

        missionsData,
        lastUsedMissions,

        playerLevel,
        nextMissionsChangeTime,
        diamonds,
        chestToOpen,
        exp,
        missionChangeIntervalBrickIndex,

        coins,
        keys,
        goldKeys,
        revivals,
        lastReviveDailyBonusDateString,
    }

    public enum ApplicationLaunchType {
        notDetermined,
        firstLaunch,
        firstLaunchAfterUpdate,
        normalLaunch
    }

    /// <summary>
    /// Stays notDetermined until GetApplicationLaunchType first runs, then holds that result for
    /// the rest of the session.
    /// </summary>
    public static ApplicationLaunchType applicationLaunchType = ApplicationLaunchType.notDetermined;

    /// <summary>
    /// Raised after every stored value was removed, so the managers reload their balances.
    /// </summary>
    public static event System.Action DeletePrefsAfterLogOut;

    /// <summary>
    /// The dark-mode variant of a level keeps its own values under the same keys with this added.
    /// </summary>
    public const string DarkPrefsSuffix = "dark";

    // Use this for initialization
    void Start()
    {
       
    }

    #region Set and Get functions

    /// <summary>
    /// Only the seven members listed below may be stored per level. Any other type is logged as an
    /// error and nothing is written.
    /// </summary>
    public void SetIntPerLevelPrefs(PrefsType type, string prefsSuffix, int val)
    {
        switch (type)
        {
            case PrefsType.progress:
            case PrefsType.bestBrickIndex:
            case PrefsType.crowns:
            case PrefsType.levelUnlocked:
            case PrefsType.temporaryUnlocked:
            case PrefsType.maxCombo:
            case PrefsType.isPerfectCombo:

                // Enum-plus-string concatenation builds the key, so type progress with suffix "7"
                // is written under "progress7", and its dark variant under "progress7dark".
                PlayerPrefsSetInt(type + prefsSuffix, val);
                break;
            default:
                Debug.LogError("SetIntPrefs: PrefsType " + type + " missing in switch!");
                break;
        }
    }

    /// <summary>
    /// Reads the value under the same concatenated key the setter writes. A type outside the list
    /// is logged and returns 0, not defVal.
    /// </summary>
    public int GetIntPerLevelPrefs(PrefsType type, string prefsSuffix, int defVal = 0)
    {
        switch (type)
        {
            case PrefsType.progress:
            case PrefsType.bestBrickIndex:
            case PrefsType.crowns:
            case PrefsType.levelUnlocked:
            case PrefsType.temporaryUnlocked:
            case PrefsType.maxCombo:
            case PrefsType.isPerfectCombo:

                return PlayerPrefsGetInt(type + prefsSuffix, defVal);
            default:
                Debug.LogError("GetIntPrefs: PrefsType " + type + " missing in switch!");
                break;
        }

        return 0;
    }

    /// <summary>
    /// Global ints are keyed by the bare member name. This list must match the one in GetInt, or a
    /// value could be written but never read back.
    /// </summary>
    public static void SetInt(PrefsType type, int val)
    {
        switch (type)
        {
            case PrefsType.energyInfinite:
            case PrefsType.currentEnergy:
            case PrefsType.nextEnergyIncreaseTime:
            case PrefsType.noAds:
            case PrefsType.tutorialWasShown:
            case PrefsType.UserTotalGamesPlayed:
            case PrefsType.UserGameWons:
            case PrefsType.UserGameLosts:
            case PrefsType.UserLastGamePlayedDate:
            case PrefsType.UserFirstGamePlayedDate:
            case PrefsType.UserLongestCombo:
            case PrefsType.ABLevelTest:
            case PrefsType.ShowRateMePopupWasShown:
            case PrefsType.ABGameDesignTest:
            case PrefsType.FirstLaunchDay:
            case PrefsType.LastRetentionSendDay:
            case PrefsType.SessionNumber:

            case PrefsType.playerLevel:
            case PrefsType.nextMissionsChangeTime:
            case PrefsType.diamonds:
            case PrefsType.chestToOpen:
            case PrefsType.exp:
            case PrefsType.missionChangeIntervalBrickIndex:
            case PrefsType.coins:
            case PrefsType.keys:
            case PrefsType.goldKeys:
            case PrefsType.revivals:

                PlayerPrefsSetInt(type.ToString(), val);
                break;
            default:
                Debug.LogError("SetInt: PrefsType " + type + " missing in switch!");
                break;
        }
    }

    /// <summary>
    /// A listed type returns its stored value, or defVal when the key is absent. An unlisted type
    /// is logged and returns 0.
    /// </summary>
    public static int GetInt(PrefsType type, int defVal = 0)
    {
        switch (type)
        {
            case PrefsType.energyInfinite:
            case PrefsType.currentEnergy:
            case PrefsType.nextEnergyIncreaseTime:
            case PrefsType.noAds:
            case PrefsType.tutorialWasShown:
            case PrefsType.UserTotalGamesPlayed:
            case PrefsType.UserGameWons:
            case PrefsType.UserGameLosts:
            case PrefsType.UserLastGamePlayedDate:
            case PrefsType.UserFirstGamePlayedDate:
            case PrefsType.UserLongestCombo:
            case PrefsType.ABLevelTest:
            case PrefsType.ShowRateMePopupWasShown:
            case PrefsType.ABGameDesignTest:
            case PrefsType.FirstLaunchDay:
            case PrefsType.LastRetentionSendDay:
            case PrefsType.SessionNumber:

            case PrefsType.playerLevel:
            case PrefsType.nextMissionsChangeTime:
            case PrefsType.diamonds:
            case PrefsType.chestToOpen:
            case PrefsType.exp:
            case PrefsType.missionChangeIntervalBrickIndex:
            case PrefsType.coins:
            case PrefsType.keys:
            case PrefsType.goldKeys:
            case PrefsType.revivals:

                return PlayerPrefsGetInt(type.ToString(), defVal);
            default:
                Debug.LogError("GetInt: PrefsType " + type + " missing in switch!");
                break;
        }

        return 0;
    }

    /// <summary>
    /// Both case groups write the same way. Types outside them are logged and not stored.
    /// </summary>
    public static void SetString(PrefsType type, string val)
    {
        switch (type)
        {
            case PrefsType.AppVersion:
                PlayerPrefsSetString(type.ToString(), val);
                break;
            case PrefsType.missionsData:
            case PrefsType.lastUsedMissions:
            case PrefsType.lastReviveDailyBonusDateString:
                PlayerPrefsSetString(type.ToString(), val);
                break;

            default:
                Debug.LogError("SetString: PrefsType " + type + " missing in switch!");
                break;
        }
    }

    /// <summary>
    /// An unlisted type returns string.Empty, whatever defVal was passed.
    /// </summary>
    public static string GetString(PrefsType type, string defVal = "")
    {
        switch (type)
        {
            case PrefsType.AppVersion:
                return PlayerPrefsGetString(type.ToString(), defVal);
            case PrefsType.missionsData:
            case PrefsType.lastUsedMissions:
            case PrefsType.lastReviveDailyBonusDateString:

                return PlayerPrefsGetString(type.ToString(), defVal);

            default:
                Debug.LogError("SetString: PrefsType " + type + " missing in switch!");
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// The levels at index 0 and 1 count as unlocked with no stored flag. Any other level needs
    /// either its temporary or its permanent flag set to 1. Both flags are read under the base
    /// suffix only, never the dark one.
    /// </summary>
    public bool IsLevelUnlocked(int levelID)
    {
        if (LevelManager.Instance.GetLevelIndexWithLevelID(levelID) == 0 || LevelManager.Instance.GetLevelIndexWithLevelID(levelID) == 1) //first levels are always unlocked
            return true;

        return (GetIntPerLevelPrefs(PrefsType.temporaryUnlocked, LevelManager.Instance.GetLevelInfoWithID(levelID).prefsSuffix) == 1 || GetIntPerLevelPrefs(PrefsType.levelUnlocked, LevelManager.Instance.GetLevelInfoWithID(levelID).prefsSuffix) == 1);
    }

    public bool IsLevelUnlockedTemporary(int levelID)
    {
        return GetIntPerLevelPrefs(PrefsType.temporaryUnlocked, LevelManager.Instance.GetLevelInfoWithID(levelID).prefsSuffix) == 1;
    }


    public bool IsLevelUnlockedPermanent(int levelID)
    {
        return GetIntPerLevelPrefs(PrefsType.levelUnlocked, LevelManager.Instance.GetLevelInfoWithID(levelID).prefsSuffix) == 1;
    }

    /// <summary>
    /// For example, with a prefsSuffix of "7", isDark false gives "7" and isDark true gives
    /// "7dark".
    /// </summary>
    public string GetLevelPrefsSuffix(int levelID, bool isDark)
    {
        return LevelManager.Instance.GetLevelInfoWithID(levelID).prefsSuffix + (isDark ? DarkPrefsSuffix : string.Empty);
    }

    public int GetLevelProgress(int levelID, bool isDark = false)
    {
        return GetIntPerLevelPrefs(PrefsType.progress, GetLevelPrefsSuffix(levelID, isDark));
    }

    public int GetLevelCrowns(int levelID, bool isDark = false)
    {
        return GetIntPerLevelPrefs(PrefsType.crowns, GetLevelPrefsSuffix(levelID, isDark));
    }

    public int GetLevelMaxCombo(int levelID, bool isDark = false)
    {
        return GetIntPerLevelPrefs(PrefsType.maxCombo, GetLevelPrefsSuffix(levelID, isDark));
    }

    public bool IsLevelPerfectCombo(int levelID, bool isDark = false)
    {
        return GetIntPerLevelPrefs(PrefsType.isPerfectCombo, GetLevelPrefsSuffix(levelID, isDark)) == 1;
    }


    /// <summary>
    /// Sets the temporary flag, which IsLevelUnlocked accepts in the same way as the permanent one
    /// until ClearTemporaryUnlocked writes 0.
    /// </summary>
    public void TemporaryUnlockLevel(int levelID)
    {
        SetIntPerLevelPrefs(PrefsType.temporaryUnlocked, LevelManager.Instance.GetLevelInfoWithID(levelID).prefsSuffix, 1);
    }

    public void ClearTemporaryUnlocked(int levelID)
    {
        SetIntPerLevelPrefs(PrefsType.temporaryUnlocked, LevelManager.Instance.GetLevelInfoWithID(levelID).prefsSuffix, 0);
    }

    public void UnlockLevel(int levelID)
    {
        SetIntPerLevelPrefs(PrefsType.levelUnlocked, LevelManager.Instance.GetLevelInfoWithID(levelID).prefsSuffix, 1);
    }


    /// <summary>
    /// Unlocks every level whose index is at most one past the number of completed levels. For
    /// example, 3 completed levels unlock indexes 0 to 4. Levels already unlocked stay unlocked,
    /// because nothing here writes 0.
    /// </summary>
    public void UpdateUnlockedLevels()
    {
        int completedLevelsCount = 0;

        completedLevelsCount = GetCompletedLevelsCount();

        for (int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
        {
            // The loop variable is passed as a level ID, so this walk treats IDs 0 to
            // GetLevelInfoLength - 1 as the full set of levels.
            int lvlIndex = LevelManager.Instance.GetLevelIndexWithLevelID(i);

            if (lvlIndex <= completedLevelsCount + 1)
            {
                UnlockLevel(i);
            }
        }
    }


    /// <summary>
    /// A level counts as completed when its base-suffix progress is at least 100. Dark-variant
    /// progress is not counted here.
    /// </summary>
    public int GetCompletedLevelsCount()
    {
        int levelsCompleted = 0;
        for (int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
        {
            if (GetIntPerLevelPrefs(PrefsType.progress, LevelManager.Instance.GetLevelInfoWithID(i).prefsSuffix) >= 100)
                levelsCompleted++;
        }

        return levelsCompleted;
    }

    /// <summary>
    /// Stops at the first level whose progress is below 100. With no levels at all, it returns
    /// true.
    /// </summary>
    public bool AllLevelsCompleted()
    {
        for (int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
        {
            if (GetIntPerLevelPrefs(PrefsType.progress, LevelManager.Instance.GetLevelInfoWithID(i).prefsSuffix) < 100)
                return false;
        }

        return true;
    }
    

    /// <summary>
    /// Counts through IsLevelUnlocked, so the levels at index 0 and 1 are included even when no
    /// flag is stored for them.
    /// </summary>
    public int GetUnlockedLevelsCount()
    {
        int unlockedLevelsCount = 0;
        for (int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
        {
            if (IsLevelUnlocked(i))
                unlockedLevelsCount++;
        }

        return unlockedLevelsCount;
    }

    /// <summary>
    /// On first access in a session, a stored AppVersion that differs from Application.version, or
    /// is missing, means a first launch or a first launch after an update. A matching version means
    /// a normal launch. Because the new version is written straight away, the next session reports
    /// normalLaunch, while this session keeps its cached answer.
    /// </summary>
    public static ApplicationLaunchType GetApplicationLaunchType
    {
        get
        {
            if (ApplicationLaunchType.notDetermined == applicationLaunchType) //if we didn't determine launchtype in this session yet
            {
                if (GetString(PrefsType.AppVersion, string.Empty) != Application.version) //check if app version was changed (or if app version is empty)
                {
                    // Reads per-level progress under suffix "4" with -1 as the default. A stored
                    // value of any kind marks an earlier install, and an absent key marks a first
                    // launch.
                    if (Instance.GetIntPerLevelPrefs(PrefsType.progress, "4", -1) == -1) //first launch
                    {
                        applicationLaunchType = ApplicationLaunchType.firstLaunch;
                    }
                    else //got update
                    {
                        applicationLaunchType = ApplicationLaunchType.firstLaunchAfterUpdate;
                    }

                    // This write must come after the comparison above, or the check would always
                    // see a matching version.
                    SetString(PrefsType.AppVersion, Application.version);
                }
                else //normal launch
                {
                    applicationLaunchType = ApplicationLaunchType.normalLaunch;
                }
            }

            return applicationLaunchType;
        }
    }

    /// <summary>
    /// Wipes every ObscuredPrefs key, including AppVersion and all per-level values, and only then
    /// notifies listeners, so anything they read back is already at its default.
    /// </summary>
    public static void PlayerPrefsDeleteAll()
    {
        ObscuredPrefs.DeleteAll();
        // An event with no subscribers is null, and calling it would throw, so the call is skipped
        // in that case.
        if (DeletePrefsAfterLogOut != null)
            DeletePrefsAfterLogOut();
    }

    /// <summary>
    /// Writes the stored values out now.
    /// </summary>
    public void Save()
    {
        // Flushes pending ObscuredPrefs writes to storage. The Set methods in this class do not
        // call it themselves.
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// All reads and writes go through ObscuredPrefs, so keys must be read back through these
    /// wrappers. The flags of the callers' longer form select nothing here: every value is kept in
    /// the same store.
    /// </summary>
    public static void PlayerPrefsSetInt(string key, int val, bool isGlobal = false)
    {
        ObscuredPrefs.SetInt(key, val);
    }

    public static int PlayerPrefsGetInt(string key, int defVal, bool isGlobal = false, bool forceUseLocalTime = false)
    {
        return ObscuredPrefs.GetInt(key, defVal);
    }

    public static void PlayerPrefsSetString(string key, string val)
    {
        ObscuredPrefs.SetString(key, val);
    }

    public static string PlayerPrefsGetString(string key, string defVal)
    {
        return ObscuredPrefs.GetString(key, defVal);
    }



    #endregion
}
