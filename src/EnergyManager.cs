/*
 * Tracks the player's lives in one of three states: full, filling (one life per configured
 * interval) and infinite. Awake loads the saved count and next-life deadline in Init, then
 * OnApplicationPause(false) credits lives earned while the app was closed. While filling, Update
 * counts down once a second and adds lives as they come due. ChangeState decides which UI groups
 * and buy buttons are visible and whether Update runs at all. Purchase, video and diamond handlers
 * add lives, save the count and deadline together, and refresh the board. Infinite lives come from
 * a permanent saved flag or from a 24 h end time, which is checked on resume and in HasEnergy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;

public class EnergyManager : MonoBehaviour
{
	#region singleton
	private static EnergyManager instance = null;
	public static EnergyManager Instance
	{
		get
		{
			if (instance == null)
			{
				// Cached after the first successful scene search; null when no EnergyManager
				// exists, so callers must check the result.
				instance = FindObjectOfType(typeof(EnergyManager)) as EnergyManager;

				if (instance == null)
				{
					return null;
				}
			}

			return instance;
		}
	}
	#endregion


    /// <summary>
    /// Turns on LogError tracing of state changes, counts and deadlines.
    /// </summary>
    public bool debug = false;
    /// <summary>
    /// When set, Awake locks the state to infinite and disables Update, and every mutating public
    /// method returns at once; the CurrentEnergy setter returns before it touches the count texts.
    /// </summary>
    public bool bypassEnergyManager = false;

    #region text
    /// <summary>
    /// Unix epoch; GetNowSeconds subtracts it from the current UTC time.
    /// </summary>
    private readonly DateTime janFirst1970 = new DateTime(1970, 1, 1);
	private string tmpTimeString = string.Empty;
    /// <summary>
    /// Live count, held as ObscuredInt; read and written only through CurrentEnergy, so the texts
    /// and reporting follow each change.
    /// </summary>
    private ObscuredInt currentEnergy;  
	/// <summary>
	/// Each set reports the life balance as -1 while infinite and as the count otherwise, rewrites
	/// every count text as "count/max", and fires run_out_of_lives whenever 0 is assigned,
	/// including when Init loads a saved 0.
	/// </summary>
	public int CurrentEnergy { set  { currentEnergy = value;  if (currentState == State.infinite) ExponeaManager.Instance.UpdateGameState(ExponeaManager.GameStateParameters.life_balance, -1); else  ExponeaManager.Instance.UpdateGameState(ExponeaManager.GameStateParameters.life_balance, currentEnergy); if (bypassEnergyManager) return; for (int i = 0; i < energyCountTxt.Length; i++) { energyCountTxt[i].text = currentEnergy + "/" + ParametersFromConfig.GAME_START_ENERGY; } if (currentEnergy == 0) ExponeaManager.Instance.TrackEvent(ExponeaManager.Event.run_out_of_lives); } get { return currentEnergy; }}
	public Text[] energyCountTxt;
	/// <summary>
	/// Receive the countdown to the next life, written by UpdateTxt.
	/// </summary>
	public Text[] timeToNextEnergyIncreaseTxt;
	#endregion

	#region buttons
	public GameObject infiniteEnergyButtonObject;
	public GameObject buyXEnergyButtonObject;
	public GameObject buyXEnergyForDiamondsButtonObject;
	public GameObject buyXEnergyForVideoButtonObject;
	#endregion

	#region state machine
	/// <summary>
	/// Holds fullEnergy by default until Init or Awake sets the real state.
	/// </summary>
	private State currentState;

	private enum State
	{
		fullEnergy,
		filling,
		infinite,
	}
	#endregion

	#region inspector
	/// <summary>
	/// ChangeState activates the one group that matches the new state and deactivates the other
	/// two.
	/// </summary>
	public GameObject[] objectsEnabledOnlyIfFullEnergy;
	public GameObject[] objectsEnabledOnlyIfFilling;
	public GameObject[] objectsEnabledOnlyIfInfinite;
    #endregion

    #region private variables
    /// <summary>
    /// Unix seconds at which the next life is due. It matters only while filling: DecreaseEnergy
    /// sets it on leaving full, and Update and OnApplicationPause advance it.
    /// </summary>
    private int timeOfNextEnergyIncrease;

	/// <summary>
	/// Lets Awake and OnApplicationPause run Init once; EndInfiniteEnergy24hIfOver calls Init
	/// directly to reload.
	/// </summary>
	private bool initialized = false;

	/// <summary>
	/// realtimeSinceStartup value after which Update runs its next tick; it starts at 0, so the
	/// first enabled frame ticks at once.
	/// </summary>
	private float nextStepTime;
	#endregion

	private void Awake()
	{
        if (bypassEnergyManager)
        {
            currentState = State.infinite;
            enabled = false;
            return;
        }

        // The component is disabled before Init because Init ends in ChangeState, which re-enables
        // it only for filling; doing it afterwards would stop a filling countdown.
        if (!initialized)
        {
            enabled = false; // defaultowo tu nie ma updtea obslugi odametscania co sekunde

            if (debug) Debug.LogError("this.enabled = " + enabled);

            Init();
        }
        
        // Runs the resume path once at startup so lives due since the saved deadline are credited.
        OnApplicationPause(false);
	}

	private void Init()
	{
		if (debug) Debug.LogError("Init");

        initialized = true;

        // Infinite takes priority over any saved count: the permanent flag or an unexpired 24 h
        // end time skips loading lives entirely.
        if (GameDataManager.GetInt(GameDataManager.PrefsType.energyInfinite, 0) == 1 || InfiniteEnergyEndTime > GetNowSeconds())
        {
            ChangeState(State.infinite);
            return;
        }
              
		//nigdy nie gral na tym urzadzeniu, startuj od maksymalnej ilosci zyc
		if (GameDataManager.GetInt(GameDataManager.PrefsType.currentEnergy,-1) == -1)
		{
			// A stored count of -1, the default when nothing has been saved, marks a new player,
			// who starts full.
			CurrentEnergy = ParametersFromConfig.GAME_START_ENERGY;

			ChangeState(State.fullEnergy);
		}
		else // juz gral to pobierz i itnialzuj energie
		{
			CurrentEnergy = GameDataManager.GetInt(GameDataManager.PrefsType.currentEnergy, 0);

			// Counts at or above max, including counts pushed past it by purchases, are treated as
			// full.
			if (CurrentEnergy >= ParametersFromConfig.GAME_START_ENERGY)
			{
				ChangeState(State.fullEnergy);
			}
			else
			{
			    // With no stored deadline, now is used, so the resume check that follows in Awake
			    // finds it 0 s overdue and adds one life.
			    timeOfNextEnergyIncrease = GameDataManager.GetInt(GameDataManager.PrefsType.nextEnergyIncreaseTime, GetNowSeconds());

				ChangeState(State.filling);
			}

			// On a first launch, or the first launch after an update, a player who is still
			// regenerating is refilled to max.
			if (GameDataManager.GetApplicationLaunchType == GameDataManager.ApplicationLaunchType.firstLaunch || GameDataManager.GetApplicationLaunchType == GameDataManager.ApplicationLaunchType.firstLaunchAfterUpdate)
			{
				if (currentState == State.filling && CurrentEnergy < ParametersFromConfig.GAME_START_ENERGY)
				{
					Refill();
				}
			}
		}
	}

	private void ChangeState(State toState)
	{
		if (debug) Debug.LogError("ChangeState " + toState);

		// The state is stored before the switch; the button checks below read it through the
		// current count.
		currentState = toState;

		switch (currentState)
		{
			case State.fullEnergy:
				for (int i = 0; i < objectsEnabledOnlyIfFilling.Length; i++)
				{
					objectsEnabledOnlyIfFilling[i].SetActive(false);
				}

				for (int i = 0; i < objectsEnabledOnlyIfInfinite.Length; i++)
				{
					objectsEnabledOnlyIfInfinite[i].SetActive(false);
				}

				for (int i = 0; i < objectsEnabledOnlyIfFullEnergy.Length; i++)
				{
					objectsEnabledOnlyIfFullEnergy[i].SetActive(true);
				}

			    // Buy buttons are recomputed from the current room under max; see
			    // CanShowBuyForVideoButton.
			    buyXEnergyForVideoButtonObject.SetActive(CanShowBuyForVideoButton());
			    buyXEnergyForDiamondsButtonObject.SetActive(CanShowBuyForDiamondsButton());

			    enabled = false;
				break;
			
			case State.filling:
                for (int i = 0; i < objectsEnabledOnlyIfFullEnergy.Length; i++)
                {
                    objectsEnabledOnlyIfFullEnergy[i].SetActive(false);
                }

                for (int i = 0; i < objectsEnabledOnlyIfInfinite.Length; i++)
                {
                    objectsEnabledOnlyIfInfinite[i].SetActive(false);
                }

                for (int i = 0; i < objectsEnabledOnlyIfFilling.Length; i++)
                {
                    objectsEnabledOnlyIfFilling[i].SetActive(true);
                }

                if (debug) Debug.LogError("in ChangeState timeOfNextEnergyIncrease " + timeOfNextEnergyIncrease + ", za tyle: " + (timeOfNextEnergyIncrease - GetNowSeconds()));

				buyXEnergyForVideoButtonObject.SetActive(CanShowBuyForVideoButton());
				buyXEnergyForDiamondsButtonObject.SetActive(CanShowBuyForDiamondsButton());

                // Only the filling state enables Update, so the countdown and timed regeneration
                // run just here.
                enabled = true;
				break;

			case State.infinite:
				for (int i = 0; i < objectsEnabledOnlyIfFullEnergy.Length; i++)
				{
					objectsEnabledOnlyIfFullEnergy[i].SetActive(false);
				}

				for (int i = 0; i < objectsEnabledOnlyIfFilling.Length; i++)
				{
					objectsEnabledOnlyIfFilling[i].SetActive(false);
				}

				for (int i = 0; i < objectsEnabledOnlyIfInfinite.Length; i++)
				{
					objectsEnabledOnlyIfInfinite[i].SetActive(true);
				}

				// Every buy button is hidden, since lives cannot run out in this state.
				infiniteEnergyButtonObject.SetActive(false);
				buyXEnergyButtonObject.SetActive(false);
			    buyXEnergyForDiamondsButtonObject.SetActive(false);
			    buyXEnergyForVideoButtonObject.SetActive(false);
			    

				enabled = false;
                // Reports -1 as the life balance, the same convention the CurrentEnergy setter
                // uses while infinite.
                ExponeaManager.Instance.UpdateGameState(ExponeaManager.GameStateParameters.life_balance, -1);
                break;
		}
	}

	#region board
	public void UpdateBoard()
	{
		// Refreshes button visibility and the price and refill-amount labels from config; the
		// infinite state leaves the board untouched.
		switch (currentState)
		{
			case State.fullEnergy:
			case State.filling:
				buyXEnergyForVideoButtonObject.SetActive(CanShowBuyForVideoButton());
				buyXEnergyForDiamondsButtonObject.SetActive(CanShowBuyForDiamondsButton());

				UpdatePriceForRefillWithDiamonds(ParametersFromConfig.PRIZE_FOR_REFILL_WITH_DIAMONDS);
				UpdateNumberOfBallsRefillByDiamonds(ParametersFromConfig.NUMBER_OF_BALLS_REFILL_BY_DIAMONDS);
				UpdateNumberOfBallsRefillByVideo(ParametersFromConfig.NUMBER_OF_BALLS_REFILL_BY_VIDEO);
				break;

			case State.infinite:
				break;
		}
	}
	#endregion

	#region show buttons conditions
	private bool CanShowBuyForVideoButton()
	{
	    if (PluginsBinding.Instance.IsInReview()) return false;

		// Shown only outside review, when config enables it, a refillEnergy video is ready and the
		// whole refill fits under max. For example, with max 5, 3 lives and refill 2, 2 >= 2 shows
		// it; with 4 lives, 1 < 2 hides it.
		return ParametersFromConfig.SHOW_REFILL_BY_VIDEO &&  PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.refillEnergy) && (ParametersFromConfig.GAME_START_ENERGY - CurrentEnergy) >= ParametersFromConfig.NUMBER_OF_BALLS_REFILL_BY_VIDEO;
	}

	private bool CanShowBuyForDiamondsButton()
	{
		// Uses the same room rule as the video button and also requires a diamond balance of at
		// least 100.
		return ParametersFromConfig.SHOW_REFILL_BY_DIAMONDS && DiamondsManager.Instance.HasMoney(100) && (ParametersFromConfig.GAME_START_ENERGY - CurrentEnergy) >= ParametersFromConfig.NUMBER_OF_BALLS_REFILL_BY_DIAMONDS;
	}

    #endregion

    #region private
    /// <summary>
    /// unixTimeStamp 
    ///https://msdn.microsoft.com/en-us/library/az4se3k1.aspx
    /// </summary>
    private int GetNowSeconds()
	{
	    // wersja ze stacka ktora dziala :)
	    return Convert.ToInt32((DateTime.Now.ToUniversalTime() - janFirst1970).TotalSeconds);
     }


	private string GetTimeString(int sec)
	{
		int seconds = sec;
		// Splits seconds into fields. For example, 3725 gives hours 1, then minutes 62 - 60 = 2
		// and seconds 3725 - 120 - 3600 = 5, so "01:02:05"; 125 gives "02:05" with no hours field.
		int minutes = sec / 60;//ile minut zajmie ten czas
		int hours = sec / 3600;//ile godz zajmie ten czas

		minutes = minutes - (hours * 60);//odejmuj od ilosci minut zajmowanych liczbe minut zajmowanych przez godziny (zeby nie bylo > 60
		seconds = seconds - (minutes * 60) - (hours * 3600); // odejmij z sekund liczbe sekund zajmowanych przez minuty i liczbe sekund zajmowanych przez godziny, tak by nie bylo > 60

		if (hours > 0)
		{
			return hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
		}
        else
		{
			return minutes.ToString("00") + ":"  + seconds.ToString("00");
		}
	}

	private void UpdateTxt(int sec)
	{
		if (debug) Debug.Log("UpdateTxt " + sec);

		// Formats the value once and writes the same string to every countdown text.
		tmpTimeString = GetTimeString(sec);

		for (int i = 0; i < timeToNextEnergyIncreaseTxt.Length; i++)
		{
			timeToNextEnergyIncreaseTxt[i].text = tmpTimeString;
		}
	}

	/// <summary>
	/// The lives text that CurrentEnergy writes, e.g. "3/5".
	/// </summary>
	public string GetCurrentEnerdyCounterString()
	{
		return CurrentEnergy + "/" + ParametersFromConfig.GAME_START_ENERGY;
	}

	public void HandleShow()
	{
		UpdateBoard();
	}

	public bool HasEnergy()
	{
		// Expiring the 24 h pack first may reload the saved count, so the answer reflects the
		// state after expiry.
		EndInfiniteEnergy24hIfOver();

		if (currentState == State.infinite)
		{
			if (debug) Debug.LogError("HasEnergy = true (infinite)");

			return true;
		}
		
		if (debug) Debug.LogError("HasEnergy = " + (CurrentEnergy > 0));

		return CurrentEnergy > 0;

	}

	public void DecreaseEnergy()
	{
        if (bypassEnergyManager) return;

        if (debug) Debug.LogError("DecreaseEnergy: currentEnergy = " + CurrentEnergy);

		// Infinite changes nothing and saves nothing. From full, the first lost life starts the
		// clock, with the deadline set to now plus one interval. While filling, the deadline is
		// kept, so further losses do not delay the next life.
		switch (currentState)
		{
			case State.infinite:
				return;

			case State.fullEnergy:
				CurrentEnergy--;

			    if (CurrentEnergy < ParametersFromConfig.GAME_START_ENERGY)
				{
					timeOfNextEnergyIncrease = GetNowSeconds() + ParametersFromConfig.GAME_ENERGY_INCREASE_INTERVAL_IN_SEC;

					ChangeState(State.filling);
				}
				SaveDataToPrefs();
                EventManager.LogResourcessEvent(GACurrencyDef.energy, GAResourceFlowType.Sink, EventManager.ResourceItemType.Gameplay, EventManager.ResourceItemID.Lost_Game, 1);
                break;

			case State.filling:
				CurrentEnergy--;
                EventManager.LogResourcessEvent(GACurrencyDef.energy, GAResourceFlowType.Sink, EventManager.ResourceItemType.Gameplay, EventManager.ResourceItemID.Lost_Game, 1);
                break;
		}




		// Persists count and deadline together so Init can resume from both.
		SaveDataToPrefs();

        if (CurrentEnergy < 0)
        {
            Debug.LogError("[GalmeLor] cos poszlo nie tak");
        }
	}

	private void IncreaseEnergy()
	{
		if (debug) Debug.LogError("IncreaseEnergy: from " + CurrentEnergy + " to " + (CurrentEnergy + 1));
		// Saves each added life. Reaching max switches to full, which disables Update, and the
		// board is redrawn only while it is the current one.
		CurrentEnergy++;
		SaveDataToPrefs();

		if (CurrentEnergy >= ParametersFromConfig.GAME_START_ENERGY)
		{
			ChangeState(State.fullEnergy);
		}

		if (BoardManager.Instance.currentBoard == BoardManager.Board.energy)
		{
			UpdateBoard();
		}
	}
	#endregion

	#region update
	private void Update()
	{

		// Throttles the work to one tick per real second, unaffected by Time.timeScale.
		if (Time.realtimeSinceStartup > nextStepTime)
        {

            nextStepTime = Time.realtimeSinceStartup + 1;

            // Seconds until the next life; 0 or below means a life is due.
            int sec = timeOfNextEnergyIncrease - GetNowSeconds();

            if (sec <= 0)
            {
                UpdateTxt(sec);

                // The next deadline counts from now, not from the missed deadline, so a late tick
                // shifts the schedule forward. It is set before the life so that both are saved.
                timeOfNextEnergyIncrease = GetNowSeconds() + ParametersFromConfig.GAME_ENERGY_INCREASE_INTERVAL_IN_SEC;

                IncreaseEnergy();

                // Logs one life gained from waiting.
                EventManager.LogResourcessEvent(GACurrencyDef.energy, GAResourceFlowType.Source, EventManager.ResourceItemType.Recorvery, EventManager.ResourceItemID.Wait_Time, 1);
            }
            else
            {
                UpdateTxt(sec);
            }

        }



	}

    #endregion


    private void OnApplicationPause(bool pause)
	{
		if (debug) Debug.LogError("OnApplicationPause " +  pause + ", currentState = " + currentState);

		// Unity calls this on pause and resume, and Awake calls it once. On resume it first
		// expires the 24 h pack, then, while filling, credits every life earned since the saved
		// deadline.
		if (bypassEnergyManager) return;

		// Makes sure the saved state is loaded before any of it is read.
		if (!initialized)
		{
			Init();
		}

		if (!pause)
			EndInfiniteEnergy24hIfOver();

		if (currentState == State.filling)
		{
			if (!pause)
			{
				// Positive when the deadline has passed; for example, deadline 1000 and now 1650
				// give 650.
				int elapsedSecondsOverNextIncrease = GetNowSeconds() - timeOfNextEnergyIncrease;

				if (debug) Debug.LogError("elapsedSecondsOverNextIncrease = " + elapsedSecondsOverNextIncrease + ", GetNowSeconds() = " + GetNowSeconds() + ", timeOfNextEnergyIncrease = " + timeOfNextEnergyIncrease);

				if (elapsedSecondsOverNextIncrease >= 0)
				{
					// One life for the deadline that has passed, plus one for each whole interval
					// after it. For example, with a 600 s interval and 0 s overdue, 1 life is added;
					// with 650 s overdue, 2 lives are added. The deadline then advances by the same
					// number of intervals, landing in the future.
					int energyToAdd = elapsedSecondsOverNextIncrease / ParametersFromConfig.GAME_ENERGY_INCREASE_INTERVAL_IN_SEC + 1;

					timeOfNextEnergyIncrease += energyToAdd * ParametersFromConfig.GAME_ENERGY_INCREASE_INTERVAL_IN_SEC;


					if (debug) Debug.LogError("energyToAdd = " + energyToAdd + ", timeOfNextEnergyIncrease = " + timeOfNextEnergyIncrease);

				    int numberOfAddEnergy = 0;

				    // The loop stops as soon as max switches the state to full, so lives from the
				    // remaining intervals are dropped; the advanced deadline then sits unused
				    // until DecreaseEnergy resets it.
				    for (int i = 0; i < energyToAdd; i++)
					{
						IncreaseEnergy();
					    numberOfAddEnergy++;

					    if (currentState == State.fullEnergy)
						{
							break;
						}

					}

				    // Logs the lives actually added, which is below energyToAdd when max was
				    // reached.
				    EventManager.LogResourcessEvent(GACurrencyDef.energy, GAResourceFlowType.Source, EventManager.ResourceItemType.Recorvery, EventManager.ResourceItemID.Wait_Time, numberOfAddEnergy);
				}
			}
		}


		if (debug) Debug.LogError("this.enabled = " + enabled);
	}

	private void SaveDataToPrefs()
	{
		// Writes the deadline and the count under the keys that Init reads back.
		GameDataManager.SetInt(GameDataManager.PrefsType.nextEnergyIncreaseTime, timeOfNextEnergyIncrease);
		GameDataManager.SetInt(GameDataManager.PrefsType.currentEnergy, CurrentEnergy);
	}

	public void ShowVideoToRefillEnergy()
	{
        if (bypassEnergyManager) return;

        EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Video_Tap);
        // Only requests a refillEnergy video, passing 0.5 through; this method adds no lives
        // itself.
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.refillEnergy, 0.5f);
	}

	public void Refill()
	{
		if (bypassEnergyManager) return;

	    if (CurrentEnergy < ParametersFromConfig.GAME_START_ENERGY)
		{
            // The amount is logged before the count is overwritten, as max minus the old count;
            // for example, 2 of 5 logs 3.
            EventManager.LogResourcessEvent(GACurrencyDef.energy, GAResourceFlowType.Source, EventManager.ResourceItemType.ADS, EventManager.ResourceItemID.Watch_Video, ParametersFromConfig.GAME_START_ENERGY - CurrentEnergy);

            CurrentEnergy = ParametersFromConfig.GAME_START_ENERGY;

			ChangeState(State.fullEnergy);

			SaveDataToPrefs();
		}

	    // Leaves the level for the default board whether or not any lives were added.
	    if (LevelManager.Instance.isLevelLoaded)
	    {
	        LevelSelectBoardController.Instance.BackToDefaultBoard();
	    }


	}

	#region button
	public void AddEnergyButton()
	{
		if (bypassEnergyManager) return;

		EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Buy_Tap);
		PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.buyEnergy);
	}

	public void InfiniteEnergyButton()
	{
        if (bypassEnergyManager) return;

        EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Infinite_Tap);
		PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.infinityEnergy);
	}
	#endregion


	public void AddEnergyIAppBuy()
	{
		if (bypassEnergyManager) return;

		int energyToAdd = 50;

		// Adds a fixed 50 lives with no cap, so the count can exceed max; for example, 3 becomes
		// 53 and shows "53/5", which counts as full.
		CurrentEnergy = CurrentEnergy + energyToAdd;

        EventManager.LogResourcessEvent(GACurrencyDef.energy, GAResourceFlowType.Source, EventManager.ResourceItemType.IAP, EventManager.ResourceItemID.Energy_Pack, energyToAdd);


        if (CurrentEnergy >= ParametersFromConfig.GAME_START_ENERGY)
		{
			ChangeState(State.fullEnergy);
		}

		SaveDataToPrefs();

	    if (LevelManager.Instance.isLevelLoaded)
	    {
	        LevelSelectBoardController.Instance.BackToDefaultBoard();
	    }

        UpdateBoard();

	}

    public void AddEnergyVideoBuy()
	{
        if (bypassEnergyManager) return;

        int numberOfAddEnergy = ParametersFromConfig.NUMBER_OF_BALLS_REFILL_BY_VIDEO;

        // Refreshes the +N label from config before the lives are added.
        UpdateNumberOfBallsRefillByVideo(numberOfAddEnergy);

        CurrentEnergy = CurrentEnergy + numberOfAddEnergy;

        EventManager.LogResourcessEvent(GACurrencyDef.energy, GAResourceFlowType.Source, EventManager.ResourceItemType.ADS, EventManager.ResourceItemID.Watch_Video, numberOfAddEnergy);

        if (CurrentEnergy >= ParametersFromConfig.GAME_START_ENERGY)
        {
            ChangeState(State.fullEnergy);
        }

        SaveDataToPrefs();

        if (LevelManager.Instance.isLevelLoaded)
        {
            LevelSelectBoardController.Instance.BackToDefaultBoard();
        }

        UpdateBoard();
    }

    public void InfiniteEnergy()
	{
        if (bypassEnergyManager) return;

        // The permanent flag is checked first in Init, so later launches start infinite, and
        // EndInfiniteEnergy24hIfOver never ends the state while the flag is 1.
        ChangeState(State.infinite);

		GameDataManager.SetInt(GameDataManager.PrefsType.energyInfinite, 1);

        if (LevelManager.Instance.isLevelLoaded)
        {
            LevelSelectBoardController.Instance.BackToDefaultBoard();
        }

        UpdateBoard();
	}

	public void AddEnergyStarterPackBuy()
	{
		// Grants the same fixed 50 lives as the energy pack.
		AddEnergyIAppBuy();
	}

	/// <summary>
	/// Unix time at which the pro pack's 24 hours of infinite lives end; 0 when none were bought.
	/// </summary>
	private int InfiniteEnergyEndTime
	{
		// Read and written with a string key through GameDataManager.PlayerPrefsGetInt and
		// PlayerPrefsSetInt, not through a PrefsType entry.
		get { return GameDataManager.PlayerPrefsGetInt("infiniteEnergyEndTime", 0); }
		set { GameDataManager.PlayerPrefsSetInt("infiniteEnergyEndTime", value); }
	}

	public void InfiniteEnergy24hProPackBuy()
	{
		if (bypassEnergyManager) return;

		// Ends 86,400 s (24 h) from now. Init checks this time, so a restart within the window
		// restores infinite. The count saved before the pack is left as it was and is reloaded
		// when the pack expires.
		InfiniteEnergyEndTime = GetNowSeconds() + 24 * 3600;
		ChangeState(State.infinite);
		UpdateBoard();
	}

	/// <summary>
	/// After the pro pack's 24 hours the saved count is loaded again.
	/// </summary>
	private void EndInfiniteEnergy24hIfOver()
	{
		// Acts only while infinite, when a pack end time exists and has passed, and no permanent
		// flag is set. Clearing the end time makes later checks fail at once. Init then reloads
		// the saved count and deadline, and while filling, the resume catch-up or Update credits
		// lives from that deadline.
		if (currentState == State.infinite && InfiniteEnergyEndTime != 0 && InfiniteEnergyEndTime <= GetNowSeconds()
			&& GameDataManager.GetInt(GameDataManager.PrefsType.energyInfinite, 0) != 1)
		{
			InfiniteEnergyEndTime = 0;
			Init();
		}
	}

	public void AddEnergyBuy5For100Diamonds()
	{
        if (bypassEnergyManager) return;

		// The price comes from config and updates its label first; with too few diamonds the
		// method returns quietly after logging the tap.
		int cost = ParametersFromConfig.PRIZE_FOR_REFILL_WITH_DIAMONDS;
		UpdatePriceForRefillWithDiamonds(cost);

        EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Infinite_Tap);

        if (!DiamondsManager.Instance.HasMoney(cost))
		{
			return;
		}

		int numberOfAddEnergy = ParametersFromConfig.NUMBER_OF_BALLS_REFILL_BY_DIAMONDS;
		UpdateNumberOfBallsRefillByDiamonds(numberOfAddEnergy);

		// Lives are added, saved and the level left before the diamonds are spent.
		CurrentEnergy = CurrentEnergy + numberOfAddEnergy;

		EventManager.LogResourcessEvent(GACurrencyDef.energy, GAResourceFlowType.Source, EventManager.ResourceItemType.Diamonds, EventManager.ResourceItemID.Watch_Video, numberOfAddEnergy);


		if (CurrentEnergy >= ParametersFromConfig.GAME_START_ENERGY)
		{
			ChangeState(State.fullEnergy);
		}

		SaveDataToPrefs();

		if (LevelManager.Instance.isLevelLoaded)
		{
			LevelSelectBoardController.Instance.BackToDefaultBoard();
		}


		EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Diamonds_Purchased);
		EventManager.LogResourcessEvent(GACurrencyDef.diamonds, GAResourceFlowType.Sink, EventManager.ResourceItemType.Energy_Buy, EventManager.ResourceItemID.Energy_Buy, cost);

		// Diamonds are deducted only after the balance check above has passed.
		DiamondsManager.Instance.SpendMoney(cost);
        ExponeaManager.Instance.TrackVirtualPaymentEvent("Buy Energy For Diamonds", ExponeaManager.CauseOfResourcesSpend.energy_board, cost, ExponeaManager.TypeOfResourcesSpend.diamonds);

        UpdateBoard();
    }

	#region update variables
	[Header("price for refill with diamonds")]
	public Text priceForRefillWithDiamondsTxt;
	/// <summary>
	/// -1 is never a real price, so the first call always writes the label; later calls skip
	/// unchanged values.
	/// </summary>
	private int currentPriceForRefillWithDiamonds = -1;
	private void UpdatePriceForRefillWithDiamonds(int newVal)
	{
		if (currentPriceForRefillWithDiamonds == newVal) return;

		currentPriceForRefillWithDiamonds = newVal;

		priceForRefillWithDiamondsTxt.text = newVal.ToString();
	}

	[Header("NumberOfBallsRefillByDiamonds")]
	public Text numberOfBallsRefillByDiamondsDescription;
	public Text numberOfBallsRefillByDiamondsIconTxt;
	private int currentNumberOfBallsRefillByDiamonds = -1;
	private void UpdateNumberOfBallsRefillByDiamonds(int newVal)
	{
		if (currentNumberOfBallsRefillByDiamonds == newVal) return;

		currentNumberOfBallsRefillByDiamonds = newVal;

		// N0 writes a whole number with group separators for the current culture, for example 1000
		// as "1,000"; the icon shows "+1000".
		numberOfBallsRefillByDiamondsDescription.text = newVal.ToString("N0");

		numberOfBallsRefillByDiamondsIconTxt.text = "+" + newVal;
	}

	[Header("NumberOfBallsRefillByVideo")]
	public Text numberOfBallsRefillByVideoDescription;
	public Text numberOfBallsRefillByVideoIconTxt;
	private int currentNumberOfBallsRefillByVideo = -1;
	private void UpdateNumberOfBallsRefillByVideo(int newVal)
	{
		// Same cache-and-skip rule as the diamond labels, with -1 forcing the first write.
		if (currentNumberOfBallsRefillByVideo == newVal) return;

		currentNumberOfBallsRefillByVideo = newVal;

		numberOfBallsRefillByVideoDescription.text = newVal.ToString("N0");

		numberOfBallsRefillByVideoIconTxt.text = "+" + newVal;
	}
	#endregion



}
