/*
 * Runs a 48-hour welcome offer counted from a start time that Init records in player prefs on
 * first run. Init loads or records that time and the bought flag. Update then keeps the offer
 * objects and countdown labels active each frame. Once time runs out or the offer is bought, it
 * hides the objects and leaves the offer board if that board is showing. Instance finds the scene
 * object lazily and initializes it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WellcomeOfferController : MonoBehaviour
{
    private bool initialized = false;

    public List<Text> timeOfWellcomeOffer;
    public List<GameObject> objectsOfWellcomeOffer;

    [SerializeField]
    private Text starterPackPrice;
    [SerializeField]
    private Text proPackPrice;

    private int wellcomeOfferBought;

    DateTime firstInstallTime = DateTime.UtcNow;
    TimeSpan offerTime = new TimeSpan(48, 0, 0);

    private float nextStepTime = 0;

    private static WellcomeOfferController instance = null;
    /// <summary>
    /// Returns null when no controller exists in the scene; the initialized flag keeps Init from
    /// running twice when Awake also calls it.
    /// </summary>
    public static WellcomeOfferController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(WellcomeOfferController)) as WellcomeOfferController;
                if (instance == null)
                {
                    return null;
                }

                if (!instance.initialized)
                    instance.Init();
            }

            return instance;
        }
    }

    void Awake()
    {
        if (!initialized)
        {
            Init();
        }
    }

    void Init()
    {
        if (timeOfWellcomeOffer == null)
            timeOfWellcomeOffer = new List<Text>();
        if( objectsOfWellcomeOffer == null )
            objectsOfWellcomeOffer = new List<GameObject>();


        // The start time round-trips through DateTime.ToString and DateTime.Parse under the key
        // FirstInstallTimeWO.
        string firstInstallTimeString = GameDataManager.PlayerPrefsGetString("FirstInstallTimeWO", "");
        if (firstInstallTimeString == "")
        {
            firstInstallTime = DateTime.UtcNow;
            firstInstallTimeString = firstInstallTime.ToString();

            GameDataManager.PlayerPrefsSetString("FirstInstallTimeWO", firstInstallTimeString);
        }
        else
        {
            firstInstallTime = DateTime.Parse(firstInstallTimeString);
        }

        wellcomeOfferBought = GameDataManager.PlayerPrefsGetInt("UsedWO", 0, false, true);

        if (wellcomeOfferBought == 1)
        {
            DisableWellcomeOffer();
        }

        initialized = true;
    }

    public void UpdatePrices()
    {
    }

    /// <summary>
    /// Offer length minus time since the first install, floored at 0, e.g. 47 hours elapsed leaves
    /// 3600.
    /// </summary>
    public int GetSecondsToOfferEnd()
    {
        int sec = (int)(offerTime - (DateTime.UtcNow - firstInstallTime)).TotalSeconds;
        return sec > 0 ? sec : 0;
    }

    public bool WellcomeOfferEnabled()
    {
        return GetSecondsToOfferEnd() > 0 && wellcomeOfferBought == 0;
    }

    /// <summary>
    /// Splits seconds into hours, minutes and seconds, e.g. 3725 gives 01:02:05, and 125 gives
    /// 02:05 because the hour field is dropped when it is 0.
    /// </summary>
    private string GetTimeString(int sec)
    {
        int s = sec;
        int m = sec / 60;
        int h = sec / 3600;

        m = m - h * 60;

        s = s - m * 60 - h * 3600;

        if (h > 0)
        {
            return h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");
        }
        else
        {
            return m.ToString("00") + ":" + s.ToString("00");
        }
    }

    void Update()
    {
        if (WellcomeOfferEnabled())
        {
            for (int i = 0; i < objectsOfWellcomeOffer.Count; i++)
            {
                objectsOfWellcomeOffer[i].SetActive(true);
            }

            if (Time.realtimeSinceStartup > nextStepTime)
            {
                string timeString = GetTimeString(GetSecondsToOfferEnd());

                for (int i = 0; i < timeOfWellcomeOffer.Count; i++)
                {
                    timeOfWellcomeOffer[i].text = timeString;
                }
            }
        }
        else
        {
            // Runs on every frame after the offer ends, so the offer board is left as soon as it
            // expires.
            DisableWellcomeOffer();
            if( BoardManager.Instance.currentBoard == BoardManager.Board.wellcomeOffer )
                BoardManager.Instance.BackBoard();
        }
    }

    public void OnStarterPackPressed()
    {
        MissionsManager.Instance.BuyStarterPack();
    }

    public void OnProPackPressed()
    {
        MissionsManager.Instance.BuyProPack();
    }

    /// <summary>
    /// Persists UsedWO as 1 so that later Init calls hide the offer at start.
    /// </summary>
    public void WellcomeOfferSuccess()
    {
        wellcomeOfferBought = 1;

        GameDataManager.PlayerPrefsSetInt("UsedWO", 1);
        DisableWellcomeOffer();
    }

    private void DisableWellcomeOffer()
    {
        for (int i = 0; i < objectsOfWellcomeOffer.Count; i++)
        {
            objectsOfWellcomeOffer[i].SetActive(false);
        }
    }
}
