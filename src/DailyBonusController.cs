/*
 * Runs the daily bonus board for one featured level, hotLevelID. When the board manager reports
 * the daily bonus board, ShowCor refreshes the widgets and switches the shared level preview to
 * the featured level. HideCor switches the preview back to the level that was recorded before
 * showing. UpdateBoard picks which unlock options are visible from the gold key count and the
 * level's unlock state, and each unlock button changes that state and then calls it again. Daily
 * mission frames are reset on a date change and receive counts through AddCounter, while a counter
 * kept in player prefs decides when the golden key popup may appear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GDM = GameDataManager;

public class DailyBonusController : MonoBehaviour
{
	// Singleton
	public static DailyBonusController Instance
	{
		// The scene is searched only while no instance is cached, so every access repeats the
		// search until a controller exists, and null is returned when there is none.
		get	
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(DailyBonusController)) as DailyBonusController;
				
				if (instance == null)
				{
					return null;
				}
			}
			
			return instance;
		}
	}
	static DailyBonusController instance = null;
	
	// Serialized fields
	public DailyMissionFrame[] dailyMissions;
	public LevelManager.LevelID hotLevelID;
	public Transform newLevelObject;
	public GameObject videoButtonObj;
	public GameObject temporaryUnlockForDiamondsButtonObj;
	public GameObject unlockAfterGetting100GoldenKeys;
	public GameObject goldKeysObject;
	public GameObject staticImageMaskGameObject;
	public GameObject buttonIAP;
	public BELNERENInfocCalls.GameActivityAction dailyBonusShowType;
	
	// Private fields
	Text levelName;
	Text levelUnlockPriceInKeys;
	GameObject enableIfLocked;
	GameObject enableIfTemporaryUnocked;
	float showAndHideDelay = 0.25f;
	float animSpeed = 6;
	/// <summary>
	/// True from the start of ShowCor until a hide. HandleOnBoardShow uses it to ignore repeated
	/// show events for the daily bonus board.
	/// </summary>
	bool show = false;
	/// <summary>
	/// Set only when ShowCor had to activate the preview parent, so HideCor deactivates only what
	/// ShowCor itself turned on.
	/// </summary>
	bool disableLevelPreviewParentOnHide = false;
	int indexOnListToRestore;
	LayoutElement newLevelObjectLayoutElement;
	Image levelStaticImage;
	/// <summary>
	/// Values of the stored counter plus one at which the golden key popup triggers.
	/// </summary>
	int[] showGoldenKeyPopupTriggers = {1,3,5,8,12};
	bool forceToShowGoldenKeysPopup;
	const string goldenKeyPopupCountPrefsKey = "csgkpc";
	
	// Methods
	void Start()
	{
		// Children are found by name, so renaming one in the hierarchy makes Find return null and
		// the chained calls throw.
		levelName = newLevelObject.Find("TextLevelName").GetComponent<Text>();
		levelUnlockPriceInKeys = newLevelObject.Find("LockedLevelOpen").Find("ButtonUnlock").Find("TxtPriceInKeys").GetComponent<Text>();
		enableIfLocked = newLevelObject.Find("LockedLevelOpen").gameObject;
		enableIfTemporaryUnocked = newLevelObject.Find("TemporaryUnlockObject").gameObject;
		newLevelObjectLayoutElement = newLevelObject.GetComponent<LayoutElement>();
		levelStaticImage = staticImageMaskGameObject.transform.Find("LevelStaticImage").GetComponent<Image>();
		levelStaticImage.enabled = true;
		staticImageMaskGameObject.SetActive(true);

		BoardManager.Instance.OnBoardShow += HandleOnBoardShow;

		// For example, an unlock price of 100 shows as "x100".
		levelUnlockPriceInKeys.text = "x" + LevelKeysManager.Instance.GetLevelUnlockPrice((int)hotLevelID);
		levelStaticImage.sprite = LevelManager.Instance.levelsInfoList[LevelManager.Instance.GetLevelIndexWithLevelID((int)hotLevelID)].LevelInfoDataRef.spritePreview;
	}
	
	void HandleOnBoardShow(BoardManager.Board board)
	{
		if (board == BoardManager.Board.dailyBonus)
		{
			// Both coroutines are stopped by name, which only works because they are also started
			// by name.
			if (show) return;
			StopCoroutine("ShowCor");
			StopCoroutine("HideCor");
			StartCoroutine("ShowCor");
		}
	}
	
	public void DailyBonusButtonBack()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		// Any running ShowCor is stopped first, so it cannot switch the preview to the featured
		// level after the hide has restored it.
		StopCoroutine("ShowCor");
		StopCoroutine("HideCor");
		StartCoroutine("HideCor");

		BELNERENInfocCalls.GameActivitySystem(
			BELNERENInfocCalls.GameActivity.despacito,
			dailyBonusShowType,
			BELNERENInfocCalls.GameActivityScene.closeTheEventPage
		);
	}

	/// <summary>
	/// Clears the shown state and notifies ReviveManager, but unlike HideCor it does not restore
	/// the preview or deactivate its parent.
	/// </summary>
	public void HideImmediately()
	{
		show = false;
		ReviveManager.Instance.ReviveDailyBonusButtonOk();
	}
	
	IEnumerator ShowCor()
	{
		levelStaticImage.enabled = true;
		
		show = true;

		if (!LevelSelectBoardController.Instance.levelPreviewParent.gameObject.activeSelf)
		{
			LevelSelectBoardController.Instance.levelPreviewParent.gameObject.SetActive(true);
			disableLevelPreviewParentOnHide = true;
		}

		// Runs before UpdateBoard so that reset mission counters are already shown on the
		// refreshed board.
		if (ReviveManager.Instance.DateWasChanged())
		{
			HandleDateChange();
		}

		UpdateBoard();
		
		// Saved before the delay, so HideCor can return the preview to the level that was
		// showing even when the board closes within it.
		indexOnListToRestore = LevelSelectBoardController.Instance.currentLevelIndexOnList;

		yield return new WaitForSeconds(showAndHideDelay);

		// If HideCor stops this coroutine during the delay, these steps never run and the preview
		// is never switched.
		levelStaticImage.enabled = false;
		
		LevelSelectBoardController.Instance.HardShowLevel(LevelManager.Instance.GetLevelIndexWithLevelID((int)hotLevelID));
	}
	
	IEnumerator HideCor()
	{
		levelStaticImage.enabled = true;
		
		// The restore happens at once, and the preview parent is turned off only after the delay.
		LevelSelectBoardController.Instance.HardShowLevel(indexOnListToRestore);
		
		show = false;
		ReviveManager.Instance.ReviveDailyBonusButtonOk();

		yield return new WaitForSeconds(showAndHideDelay);
		
		if (disableLevelPreviewParentOnHide)
		{
			disableLevelPreviewParentOnHide = false;
			LevelSelectBoardController.Instance.levelPreviewParent.gameObject.SetActive(false);
		}
	}
	
	public void UpdateBoardWithDelay()
	{
		// Restarting means repeated calls merge into one update 1.8 seconds after the last call,
		// counted in real time so a zero time scale does not stall it.
		StopCoroutine("UpdateBoardWithDelayCor");
		StartCoroutine("UpdateBoardWithDelayCor");
	}
	
	IEnumerator UpdateBoardWithDelayCor()
	{
		yield return new WaitForSecondsRealtime(1.8f);
		
		// The update is skipped if the board was left during the wait.
		if (BoardManager.Instance.currentBoard == BoardManager.Board.dailyBonus)
		{
			UpdateBoard();
		}
	}
	
	void UpdateBoard()
	{
		// Having 100 or more gold keys counts as a permanent unlock of this level, and any
		// temporary unlock that is still recorded is cleared.
		var hotLevelIsPermanentUnlocked = (LevelKeysManager.Instance.GoldKeys >= 100);
		levelName.text = LevelManager.Instance.GetLevelName((int)hotLevelID);
		
		if (hotLevelIsPermanentUnlocked && GameDataManager.Instance.IsLevelUnlockedTemporary((int)hotLevelID))
		{
			GameDataManager.Instance.ClearTemporaryUnlocked((int)hotLevelID);
		}
		
		if (GameDataManager.Instance.IsLevelUnlocked((int)hotLevelID))
		{
			enableIfLocked.SetActive(false);
			enableIfTemporaryUnocked.SetActive(GameDataManager.Instance.IsLevelUnlockedTemporary((int)hotLevelID));
		}
		else
		{
			enableIfLocked.SetActive(true);
			enableIfTemporaryUnocked.SetActive(false);

			if (hotLevelIsPermanentUnlocked)
			{
				unlockAfterGetting100GoldenKeys.SetActive(true);
				
				videoButtonObj.SetActive(false);
				temporaryUnlockForDiamondsButtonObj.SetActive(false);
				buttonIAP.SetActive(false);
			}
			else
			{
				unlockAfterGetting100GoldenKeys.SetActive(false);
				videoButtonObj.SetActive(CanShowWideoAdButton());
				// The diamonds button appears only on the chineseAndroid build platform.
				temporaryUnlockForDiamondsButtonObj.SetActive(BuildTypeManager.Instance.buildTypePlatform == BuildTypeManager.BuildTypePlatform.chineseAndroid);
				buttonIAP.SetActive(true);
			}
		}
		
		// The gold keys panel is hidden at 100 or more keys, shown while the level is only
		// temporarily unlocked, and shown while it is locked.
		if (hotLevelIsPermanentUnlocked)
		{
			goldKeysObject.SetActive(false);
		}
		else if (GameDataManager.Instance.IsLevelUnlocked((int)hotLevelID))
		{
			goldKeysObject.SetActive(GameDataManager.Instance.IsLevelUnlockedTemporary((int)hotLevelID));
		}
		else
		{
			goldKeysObject.SetActive(true);
		}
		
		// Mission frames are refreshed only while their panel is visible.
		if (goldKeysObject.activeSelf)
		{
			for (int i = 0; i < dailyMissions.Length; i++)
			{
				dailyMissions[i].UpdateView();
			}
		}
	}

	bool CanShowWideoAdButton()
	{
		return PluginManager.IsPluginManagerReady;
	}

	IEnumerator HiddingVideoButtonFix()
	{
		yield return new WaitForSecondsRealtime(0.5f);
		bool canShow = false;
		do
		{
			canShow = CanShowWideoAdButton();
			videoButtonObj.SetActive(canShow);
			yield return new WaitForSecondsRealtime(0.5f);
		}
		while (BoardManager.Instance.currentBoard == BoardManager.Board.dailyBonus && !canShow);
	}

	public void Button_PlayHotLevel()
	{
		// Play does nothing while the lock panel, which UpdateBoard controls, is active.
		if (enableIfLocked.activeSelf)
		{
			return;
		}
		
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		
		StartHotLevelAndHide();
	}
	
	public void StartHotLevelAndHide()
	{
		HideImmediately();
		
		// Any loaded level is unloaded before the featured level is started.
		if (LevelManager.Instance.isLevelLoaded)
		{
			LevelManager.Instance.UnloadLoadedLevel();
		}
		
		LevelManager.Instance.StartLevelButtonPressed((int)hotLevelID);
	}

	public void Button_UnlockHotLevelForKeys()
	{
		// Uses the same 100 key threshold as UpdateBoard.
		if (LevelKeysManager.Instance.GoldKeys < 100) return;

		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		
		LevelSelectBoardController.Instance.UnlockPermanentLevelWithIndex(LevelManager.Instance.GetLevelIndexWithLevelID((int)hotLevelID));
		UpdateBoard();

		// The event is sent one second later, through Invoke by method name.
		Invoke("SendEventInvoke_FixInfocBug", 1f);
	}

	void SendEventInvoke_FixInfocBug()
	{
		BELNERENInfocCalls.GameActivitySystem(
			BELNERENInfocCalls.GameActivity.despacito,
			dailyBonusShowType,
			BELNERENInfocCalls.GameActivityScene.unlockTheDespacitoByGoldenKeys
		);
	}

	public void Button_UnlockHotLevelIAP()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

		// No unlock happens here. UnlockHotLevelIAPSuccess performs the unlock and refreshes the
		// board.
		PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.unlockDespacito);

		BELNERENInfocCalls.Purchase(
			BELNERENInfocCalls.PurchaseItem.despacito,
			BELNERENInfocCalls.PurchaseAction.click, 
			BELNERENInfocCalls.GetPurchaseScene(),
			string.Empty,
			0,
			string.Empty,
			string.Empty
		);

		BELNERENInfocCalls.GameActivitySystem(
			BELNERENInfocCalls.GameActivity.despacito,
			dailyBonusShowType,
			BELNERENInfocCalls.GameActivityScene.clickBuyUnlockLevelInEventPage
		);
	}
	
	public void UnlockHotLevelIAPSuccess()
	{
		// The level is unlocked for good, the game is unpaused if a level is loaded, and the board
		// is refreshed.
		LevelSelectBoardController.Instance.UnlockPermanentLevelWithIndex(LevelManager.Instance.GetLevelIndexWithLevelID((int)hotLevelID));

		if (LevelManager.Instance.isLevelLoaded)
		{
			GameManager.Instance.SetPause(false);
		}
		
		UpdateBoard();
	}

	public void Button_UnlockHotLevelForVideo()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

		LevelSelectBoardController.Instance.SetToTemporaryUnlockLevelIndex(LevelManager.Instance.GetLevelIndexWithLevelID((int)hotLevelID));
		// The load handler is subscribed before TemporaryUnlockCurrentLevel runs.
		ShowInterstitialOnLevelLoadIsDone();
		LevelSelectBoardController.Instance.TemporaryUnlockCurrentLevel();

		BELNERENInfocCalls.GameActivitySystem(
			BELNERENInfocCalls.GameActivity.despacito,
			dailyBonusShowType,
			BELNERENInfocCalls.GameActivityScene.closeTheEventPage
		);
	}

	public void ShowInterstitialOnLevelLoadIsDone()
	{
		PluginsBinding.Instance.CacheInterstitialAd();
		LevelManager.Instance.OnLevelLoadIsDone += HandleOnLevelLoadIsDone;
	}

	void HandleOnLevelLoadIsDone(int levelID)
	{
		// The handler removes itself, so the interstitial shows once, after the next finished
		// level load.
		LevelManager.Instance.OnLevelLoadIsDone -= HandleOnLevelLoadIsDone;
		PluginsBinding.Instance.ShowInterstitialAd(true);
	}

	public void Button_UnlockHotLevelForDiamonds()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		
		LevelSelectBoardController.Instance.UnlockLevelIndexForDiamondsTemporary(LevelManager.Instance.GetLevelIndexWithLevelID((int)hotLevelID));
		UpdateBoard();
	}
	
	void HandleDateChange()
	{
		// The first date change seen while the flag has its default of 1 only clears the flag, so
		// missions are not reset on that call.
		if (PlayerPrefs.GetInt("bfdch", 1) == 1)
		{
			PlayerPrefs.SetInt("bfdch", 0);
			return;
		}

		for (int i = 0; i < dailyMissions.Length; i++)
		{
			dailyMissions[i].ResetCounter();
		}

		if (PluginsBinding.Instance.galmelorDebug) Debug.LogError("HandleDateChange");

		// Only a positive counter is reset to 0. Negative values such as the initial -3 are kept.
		if (canShowGoldenKeyPopupCount > 0) canShowGoldenKeyPopupCount = 0;
	}
	
	public void AddCounter(DailyMissionFrame.DailyMissionType type, int amount = 1)
	{
		// Every frame whose type matches receives the amount, and nothing happens when no frame
		// matches.
		for (int i = 0; i < dailyMissions.Length; i++)
		{
			if (dailyMissions[i].type == type)
			{
				dailyMissions[i].AddCounter(amount);
			}
		}
	}

	/// <summary>
	/// Stored in prefs with a default of -3. Starting from -3, the first trigger (1) needs three
	/// increments to reach 0, and later triggers fire at stored values 2, 4, 7 and 11.
	/// </summary>
	public int canShowGoldenKeyPopupCount
	{
		get { return GDM.PlayerPrefsGetInt(goldenKeyPopupCountPrefsKey, -3, false, true); }
		set { GDM.PlayerPrefsSetInt(goldenKeyPopupCountPrefsKey, value, false); }
	}

	/// <summary>
	/// Returns false at 100 or more keys, with fewer than two completed levels, once the level is
	/// permanently unlocked, or on the first launch day. Otherwise it checks the counter against
	/// the trigger list.
	/// </summary>
	public bool CanShowGoldenKeyPopup()
	{
		if (LevelKeysManager.Instance.GoldKeys >= 100) return false;
		if (GameDataManager.Instance.GetCompletedLevelsCount() < 2) return false;
		if (GameDataManager.Instance.IsLevelUnlockedPermanent((int)Instance.hotLevelID)) return false;

		// The first launch day is read with today as its default, so a missing value also counts
		// as the first launch day.
		if (GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay, GameTimer.Instance.GetNowDays()) == GameTimer.Instance.GetNowDays())
		{
			return false;
		}
		
		bool triggered = false;
		int currentCount = canShowGoldenKeyPopupCount+1;
		
		for (int i = 0; i < showGoldenKeyPopupTriggers.Length; i++)
		{
			if (currentCount == showGoldenKeyPopupTriggers[i])
			{
				triggered = true;
				break;
			}
		}

		if (PluginsBinding.Instance.galmelorDebug) Debug.LogError("CanShowGoldenKeyPopup ::: return " + triggered + ", count = " + (currentCount) + ", forceToShowGoldenKeysPopup = " + forceToShowGoldenKeysPopup);

		// The force flag is used only when the early checks pass, and it is consumed by one true
		// result.
		if (forceToShowGoldenKeysPopup)
		{
			forceToShowGoldenKeysPopup = false;
			triggered = true;
		}

		return triggered;
	}
	
	public void AddCounterForShowGoldenKeyPopup()
	{
		// On the first launch day the counter is held at -3 instead of being incremented.
		if (GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay, GameTimer.Instance.GetNowDays()) == GameTimer.Instance.GetNowDays())
		{
			canShowGoldenKeyPopupCount = -3;
			return;
		}

		canShowGoldenKeyPopupCount++;
	}

	public void ForceToShowDelayNextTime()
	{
		// Makes the next CanShowGoldenKeyPopup call that passes its early checks return true.
		forceToShowGoldenKeysPopup = true;
	}
}
