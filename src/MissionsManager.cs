using UnityEngine;

/// <summary>
/// The player's level and mission counters, and the starter and pro pack purchases of the welcome
/// offer.
/// </summary>
public class MissionsManager : MonoBehaviour
{
    private static MissionsManager instance = null;
    public static MissionsManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(MissionsManager)) as MissionsManager;
            return instance;
        }
    }

    public enum CounterType
    {
        share
    }

    /// <summary>
    /// A mission as shown on its frame.
    /// </summary>
    public class ActiveMission
    {
        public bool isDone;
        public bool isCollected;
    }

    public int PlayerLevel
    {
        get { return GameDataManager.GetInt(GameDataManager.PrefsType.playerLevel, 1); }
    }

    public void AddMissionCounter(CounterType type)
    {
        GameDataManager.PlayerPrefsSetInt("missionCounter" + type, GameDataManager.PlayerPrefsGetInt("missionCounter" + type, 0) + 1);
    }

    public void BuyStarterPack()
    {
        PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.starterPack);
    }

    public void BuyProPack()
    {
        PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.proPack);
    }
}
