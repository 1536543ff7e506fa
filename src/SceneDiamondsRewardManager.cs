/*
 * Pays one-time diamond rewards per level: four path diamonds at 20, 40, 60 and 80 percent of the
 * path, three crown rewards and a perfect-combo reward. Path diamonds are built in Start, shown
 * after each level load unless already claimed, and hidden on unload. Every reward goes through
 * AddDiamondsRewardIfNeed, which checks a per-level flag in player prefs. It then shows the
 * particles, adds to the diamond total, logs analytics for the reward's category and sets the
 * flag.
 */
using UnityEngine;

public class SceneDiamondsRewardManager : MonoBehaviour
{

    /// <summary>
    /// Each entry's numeric value is its reward ID, so path diamonds 0 to 3 are progress_1 to
    /// progress_4.
    /// </summary>
    public enum LevelDiamondRewardType
    {
        progress_1,
        progress_2,
        progress_3,
        progress_4,
        crown_1,
        crown_2,
        crown_3,
        perfectCombo
    }

    public DiamondOnPath diamond;

    DiamondOnPath[] diamonds;

    /// <summary>
    /// Indexed by LevelDiamondRewardType, so the order must match the enum: 25 for each path
    /// diamond, 20, 30 and 50 for the crowns, and 100 for a perfect combo.
    /// </summary>
    int[] diamondsRewardsValues = new int[]
    {
        25, 25, 25, 25,
        20,
        30,
        50,
        100
    };

    /// <summary>
    /// One path diamond is made per entry, each placed at that percentage of the path.
    /// </summary>
    int[] diamondsOnPercent = new int[]
    {
        20, 40, 60, 80
    };

    static SceneDiamondsRewardManager instance = null;
    public static SceneDiamondsRewardManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(SceneDiamondsRewardManager)) as SceneDiamondsRewardManager;
                if (instance == null)
                {
                    return null;
                }
            }
            return instance;
        }
    }

    void Start()
    {
        diamonds = new DiamondOnPath[diamondsOnPercent.Length];
        for (int i = 0; i < diamonds.Length; i++)
        {
            if (i == 0)
            {
                // The scene's own diamond fills slot 0, and the others are clones parented to this
                // object.
                diamonds[i] = diamond;
            }
            else
            {
                diamonds[i] = Instantiate(diamond);
                diamonds[i].transform.SetParent(transform, false);
            }
        }
        for (int i = 0; i < diamonds.Length; i++)
        {
            diamonds[i].Init(diamondsOnPercent[i], i);
            diamonds[i].Hide();
        }
        LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
        LevelManager.Instance.OnLevelUnload += HandleLevelUnload;
    }

    void HandleLevelLoadIsDone(int levelID)
    {
        for (int i = 0; i < diamonds.Length; i++)
        {
            if (!RewardWasUsed(i))
            {
                diamonds[i].ShowOnPath();
            }
        }
    }

    void HandleLevelUnload()
    {
        for (int i = 0; i < diamonds.Length; i++)
        {
            diamonds[i].Hide();
        }
    }

    public void AddDiamondOnPath(int sceneDiamondID, Vector3 particlesPosition)
    {
        // A diamond's ID is its reward type, so the diamond at 40 percent pays progress_2.
        AddDiamondsRewardIfNeed((LevelDiamondRewardType)sceneDiamondID, particlesPosition);
    }

    public void AddDiamondsRewardIfNeed(LevelDiamondRewardType type, Vector3 particlesPosition)
    {
        // A reward already claimed pays nothing again on this level.
        if (RewardWasUsed((int)type))
        {
            return;
        }
        int diamondsReward = diamondsRewardsValues[(int)type];
        ParticlesManager.Instance.ShowDiamondsAnim(particlesPosition, diamondsReward, true);
        DiamondsManager.Instance.Diamonds += diamondsReward;
        BELNERENInfocCalls.IncreaseDiamondsGetsInThisRound(diamondsReward);
        switch (type)
        {
            case LevelDiamondRewardType.crown_1:
            case LevelDiamondRewardType.crown_2:
            case LevelDiamondRewardType.crown_3:
                EventManager.LogResourcessEvent(GACurrencyDef.diamonds, GAResourceFlowType.Source, EventManager.ResourceItemType.progression, EventManager.ResourceItemID.crown_bonus, diamondsReward);
                ExponeaManager.Instance.TrackRewardEvent(ExponeaManager.RewardName.diamonds, ExponeaManager.RewardCauseType.level_crown, diamondsReward);
                break;
            case LevelDiamondRewardType.perfectCombo:
                EventManager.LogResourcessEvent(GACurrencyDef.diamonds, GAResourceFlowType.Source, EventManager.ResourceItemType.progression, EventManager.ResourceItemID.perfect_bonus, diamondsReward);
                ExponeaManager.Instance.TrackRewardEvent(ExponeaManager.RewardName.diamonds, ExponeaManager.RewardCauseType.level_perfect_combo, diamondsReward);
                break;
            case LevelDiamondRewardType.progress_1:
            case LevelDiamondRewardType.progress_2:
            case LevelDiamondRewardType.progress_3:
            case LevelDiamondRewardType.progress_4:
                EventManager.LogResourcessEvent(GACurrencyDef.diamonds, GAResourceFlowType.Source, EventManager.ResourceItemType.progression, EventManager.ResourceItemID.in_game_diamond_collect, diamondsReward);
                ExponeaManager.Instance.TrackRewardEvent(ExponeaManager.RewardName.diamonds, ExponeaManager.RewardCauseType.level_progression, diamondsReward);
                break;
        }
        SetRewardAsUsed((int)type);
    }

    bool RewardWasUsed(int rewardID)
    {
        // Flags are keyed by reward and level, e.g. "rev2-7" for progress_3 on level 7; a missing
        // key reads as 0, meaning unclaimed.
        return GameDataManager.PlayerPrefsGetInt("rev" + rewardID + "-" + GameManager.Instance.currentLevelID, 0) == 1;
    }

    void SetRewardAsUsed(int rewardID)
    {
        GameDataManager.PlayerPrefsSetInt("rev" + rewardID + "-" + GameManager.Instance.currentLevelID, 1);
    }

}
