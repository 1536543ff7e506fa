/*
 * Runs the lucky box board, where the player opens a box by watching a video or, on the
 * chineseAndroid build only, by paying diamonds, each under a limit kept in persisted counters.
 * StartLottery counts the use and picks the winning index into randomID. StartLotteryCor then
 * blinks highlights across the slots before landing on that index and shows the prize.
 * OkButtonPressed pays currency rewards, resets the board and refreshes it. blockButtons keeps
 * input out from the moment of purchase until the reveal ends or the video closes. When a limit is
 * reached, a countdown replaces the button, and when it ends the counter is reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class LuckyBoxManager : MonoBehaviour
{
	/// <summary>
	/// One prize entry; randomID indexes both rewards and slots, so rewards[i] is the prize
	/// revealed in slots[i].
	/// </summary>
	[Serializable]
	public class Reward
	{
		public RewardType rewardType;
		public int rewardValue;
		public bool isBigReward;
	}

	public enum RewardType
	{
		balls,
		coins,
		keys,
		tempSkin,
		tempHat,
		partUnlock
	}

	public Reward[] rewards;
	public Transform slotsParent;
	public Transform winningSlotParent;
	private LuckyBoxSlot[] slots;

	public GuiImageAnim winDimmer;

	public LuckyBoxRays rays;
	public LuckyBoxRays raysBig;

	public CountdownTimer videoCountdownTimer;
	public CountdownTimer buyForDiamondsCountdownTimer;
	public GuiRectAnim okButtonAfterWin;
	public Text rewardAmountTxt;
	public Text rewardTxt2;
	public LuckyBoxPreview luckyBoxPreview;

	public int availableVideoAdsPerDay = 10;
	public int availableBuyForDiamondsPerDay = 10;
	#region getters and setters
	/// <summary>
	/// Video openings used so far, stored through GameDataManager; HandleVideoCountdownTimerEnd
	/// sets it back to 0.
	/// </summary>
	public int luckyBoxVideoCounter
	{
		get
		{
			return GameDataManager.PlayerPrefsGetInt("luckyBoxVideoCounter", 0, false, forceUseLocalTime: true);
		}
		set
		{
			GameDataManager.PlayerPrefsSetInt("luckyBoxVideoCounter", value, false);
		}
	}

	public int luckyBoxForDiamondsCounter
	{
		get
		{
			return GameDataManager.PlayerPrefsGetInt("luckyBoxForDiamondsCounter", 0, false, forceUseLocalTime: true);
		}
		set
		{
			GameDataManager.PlayerPrefsSetInt("luckyBoxForDiamondsCounter", value, false);
		}
	}
	#endregion
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt luckyBoxPrice = 500;

	public GameObject videoButtonObject;
	public GameObject diamondsButtonObject;
	public Text videoButtonDescription;
	public Text diamondsButtonDescription;

	private static LuckyBoxManager instance = null;
	/// <summary>
	/// Found lazily with FindObjectOfType on first access and then cached; returns null if no
	/// LuckyBoxManager exists in the scene.
	/// </summary>
	public static LuckyBoxManager Instance {
		get {
			if (instance == null) {
				instance = (LuckyBoxManager) FindObjectOfType(typeof(LuckyBoxManager));
				if (instance == null)
					return null;
			}
			return instance;
		}
	}

	private bool blockButtons;
	private int randomID;

	public AnimationCurve lotteryTimes;

	void Start()
	{
		BoardManager.Instance.OnBoardShow += HandleOnBoardShow;
		videoCountdownTimer.OnEndOfCountdown += HandleVideoCountdownTimerEnd;
		buyForDiamondsCountdownTimer.OnEndOfCountdown += HandleBuyForDiamondsCountdownTimerEnd;

		if (PluginManager.IsPluginManagerReady)
		{
			UpdatePMParameters();
		}
		else
		{
			PluginManager.PluginManagerIsReadyEvent += UpdatePMParameters;
		}

		// Slots are cached in child order, so the order of children under slotsParent must match
		// rewards. At least nine children are needed because winning indices run from 0 to 8.
		slots = new LuckyBoxSlot[slotsParent.childCount];
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i] = slotsParent.GetChild(i).GetComponent<LuckyBoxSlot>();
		}
		winDimmer.Hide();
		okButtonAfterWin.Hide(null);
		rewardAmountTxt.text = string.Empty;

		// Diamond purchases exist only on chineseAndroid; elsewhere their button, description and
		// timer are hidden here, and UpdateBoard skips them.
		if (BuildTypeManager.Instance.buildTypePlatform != BuildTypeManager.BuildTypePlatform.chineseAndroid)
		{
			diamondsButtonDescription.transform.parent.gameObject.SetActive(false);
			buyForDiamondsCountdownTimer.gameObject.SetActive(false);
			buyForDiamondsCountdownTimer.timerGameobject.SetActive(false);
		}
	}

	void UpdatePMParameters()
	{
	}

	void HandleOnBoardShow(BoardManager.Board board)
	{
		if (board == BoardManager.Board.luckyBox)
		{
			HandleShow();
		}
	}

	private void HandleShow()
	{
		UpdateBoard();
  }

	private void UpdateBoard()
	{
		// Below the limit the button shows the remaining count; for example, 10 allowed with 3
		// used shows 7. If no video is ready, the button stays hidden and HiddingVideoButtonFix
		// polls until one is.
		if (luckyBoxVideoCounter < availableVideoAdsPerDay)
		{
			videoCountdownTimer.timerGameobject.SetActive(false);

			videoButtonDescription.text = (availableVideoAdsPerDay - luckyBoxVideoCounter) + string.Empty;
			if (CanShowVideoButton())
			{
				videoButtonObject.SetActive(true);
			}
			else
			{
				videoButtonObject.SetActive(false);
				StartCoroutine("HiddingVideoButtonFix");
			}
		}
		else
		{
			videoButtonObject.SetActive(false);
			videoCountdownTimer.timerGameobject.SetActive(true);
			// Seconds until the next midnight of the server-based local time: at 18:30 that is 5.5
			// hours, or 19800 seconds.
			videoCountdownTimer.StartCountdown((int) ((GameTimer.Instance.GetServerDateTimeLocal().Date.AddDays(1) - GameTimer.Instance.GetServerDateTimeLocal()).TotalSeconds), BoardManager.Board.luckyBox);
		}

		if (BuildTypeManager.Instance.buildTypePlatform == BuildTypeManager.BuildTypePlatform.chineseAndroid)
		{
			if (luckyBoxForDiamondsCounter < availableBuyForDiamondsPerDay)
			{
				buyForDiamondsCountdownTimer.timerGameobject.SetActive(false);

				diamondsButtonObject.SetActive(true);
				diamondsButtonDescription.text = (availableBuyForDiamondsPerDay - luckyBoxForDiamondsCounter) + string.Empty;
			}
			else
			{
				diamondsButtonObject.SetActive(false);
				buyForDiamondsCountdownTimer.timerGameobject.SetActive(true);
				// If no limit time was stored, the default is the current time, so the countdown
				// runs a full 12 hours from now.
				if (BuildTypeManager.Instance.buildTypePlatform == BuildTypeManager.BuildTypePlatform.chineseAndroid)
				{
					// 12 hours, which is 43200 seconds, from the moment the limit was reached.
					buyForDiamondsCountdownTimer.StartCountdown((int)((DateTime.Parse(GameDataManager.PlayerPrefsGetString("luckyBoxForDiamondsLimitTime", GameTimer.Instance.GetServerDateTimeLocal().ToString())).AddHours(12) - GameTimer.Instance.GetServerDateTimeLocal()).TotalSeconds), BoardManager.Board.luckyBox);
				}
				else
				{
					buyForDiamondsCountdownTimer.StartCountdown((int)((GameTimer.Instance.GetServerDateTimeLocal().Date.AddDays(1) - GameTimer.Instance.GetServerDateTimeLocal()).TotalSeconds), BoardManager.Board.luckyBox);
				}
			}
		}
	}

	void HandleVideoCountdownTimerEnd()
	{
		luckyBoxVideoCounter = 0;
		UpdateBoard();
	}
	void HandleBuyForDiamondsCountdownTimerEnd()
	{
		luckyBoxForDiamondsCounter = 0;
		UpdateBoard();
	}

	public void ButtonForDiamonds()
	{
		if (blockButtons) return;

		SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
		// luckyBoxPrice is 500 diamonds. Without enough, the diamond shop opens instead, and
		// nothing is locked or spent.
		if (DiamondsManager.Instance.Diamonds >= luckyBoxPrice)
		{
			blockButtons = true;
			DiamondsManager.Instance.SpendMoney(luckyBoxPrice);
			StartLottery();
		  BELNERENInfocCalls.LuckyboxSystem(BELNERENInfocCalls.LuckyboxSystemAction.diamond_ticket_500);
		}
		else
		{
			CurrencyShopController.Instance.Show(CurrencyShopController.ShopType.diamonds);
		}
	}

	public void ButtonVideoAd()
	{
		if (blockButtons) return;

		// Buttons stay locked while the video plays; VideoAdClosed unlocks them, and the video
		// path reaches the draw through StartLotteryForVideoAd.
		blockButtons = true;
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
		PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.luckyBox);
	}

	private void StartLottery(bool forVideoAd = false)
	{
		DailyBonusController.Instance.AddCounter(DailyMissionFrame.DailyMissionType.openLuckybox);
		if (forVideoAd)
		{
			luckyBoxVideoCounter++;
			videoButtonDescription.text = (availableVideoAdsPerDay - luckyBoxVideoCounter) + string.Empty;
		}
		else
		{
			luckyBoxForDiamondsCounter++;
			// Only the purchase that reaches the limit stores the time, which starts the 12-hour
			// wait that UpdateBoard shows.
			if (luckyBoxForDiamondsCounter == availableBuyForDiamondsPerDay)
				GameDataManager.PlayerPrefsSetString("luckyBoxForDiamondsLimitTime", GameTimer.Instance.GetServerDateTimeLocal().ToString());
			diamondsButtonDescription.text = (availableBuyForDiamondsPerDay - luckyBoxForDiamondsCounter) + string.Empty;
		}



		// Controls stay hidden during the draw; OkButtonPressed shows the board again.
		BoardManager.Instance.boards[(int)BoardManager.Instance.currentBoard].HideControls();
		// Each draw has a 20% chance to aim for a big reward. Every fifth video opening forces it,
		// and because the counter was already raised above, the fifth video itself (counter 5, 10,
		// ...) qualifies.
		bool bigRewardRoll = UnityEngine.Random.Range(0f, 1f) < 0.2f;

		bool hasTemporaryBall = Shop.Instance.IsEquippedTemporaryBall();
		bool hasTemporaryHat = Shop.Instance.IsEquippedTemporaryHat();


	  if (forVideoAd && luckyBoxVideoCounter % 5 == 0)
	  {
    	bigRewardRoll = true;
	  }

		// Re-rolls among indices 0 to 8 until the pick matches the chosen big or small class and
		// is not a temporary skin or hat of a kind already worn temporarily. After 1001 picks the
		// loop breaks and keeps the last pick even if it does not match, so a filter that nothing
		// satisfies cannot hang the game.
		int loops = 0;
		do
		{
			if (loops++ > 1000) break;
			randomID = UnityEngine.Random.Range(0, 9);
		}
		while (bigRewardRoll && !rewards[randomID].isBigReward || !bigRewardRoll && rewards[randomID].isBigReward
			|| (hasTemporaryBall && rewards[randomID].rewardType == RewardType.tempSkin) || (hasTemporaryHat && rewards[randomID].rewardType == RewardType.tempHat));

		// Stopping first keeps only one reveal running on this component.
		StopCoroutine("StartLotteryCor");
		StartCoroutine("StartLotteryCor", forVideoAd);
	}

	IEnumerator StartLotteryCor(bool forVideoAd)
	{
		if (forVideoAd)
		{
			yield return new WaitForSeconds(.75f);
		}

		// The blink sequence is built backward from the winner: values[29] is randomID, and each
		// earlier entry is a new pick that differs from the one after it. The last blink therefore
		// lands on the winner, and no slot lights twice in a row.
		int lotteryBlinks = 30;
		int[] values = new int[lotteryBlinks];
		float lastTime = .5f;
		float lastID = randomID;
		int tmpRandomID = randomID;
		for (int i = lotteryBlinks - 1; i >= 0; i--)
		{
			values[i] = tmpRandomID;
			do
			{
				tmpRandomID = UnityEngine.Random.Range(0, 9);
			}
			while (tmpRandomID == lastID);
			lastID = tmpRandomID;
		}

		for (int i = 0; i < lotteryBlinks; i++)
		{
			for (int j = 0; j < slots.Length; j++)
			{
				slots[j].slotHi.enabled = j == values[i];
			}
			SoundManager.Instance.Play(SoundManager.Sound.jump, false);
			// Each blink waits for the curve value at i/29, so blink 0 reads the curve at 0 and
			// the last blink at 1; the shape of lotteryTimes sets how the blinking slows.
			yield return new WaitForSeconds(lotteryTimes.Evaluate((float)i / (lotteryBlinks - 1)));
		}

		// The winner then flashes three times, 0.05 s on and 0.05 s off, about 0.3 s in total.
		slots[randomID].slotHi.enabled = false;

		for (int i = 0; i < 3; i++)
		{
			slots[randomID].slotHi.enabled = true;
			yield return new WaitForSeconds(0.05f);
			slots[randomID].slotHi.enabled = false;
			SoundManager.Instance.Play(SoundManager.Sound.jump, 1f, 6f, false);
			yield return new WaitForSeconds(0.05f);
		}

		winDimmer.Show();
		slots[randomID].ShowBigIcon();
		rays.Show();
		if (rewards[randomID].isBigReward == true)
		  raysBig.Show();

    // The roll picks a locked hat or ball with even odds, and UnlockPart is applied here rather
    // than in ApplyReward. If the item then reports IsUnlocked, it is equipped and labelled as a
    // new ball or hat; otherwise it is labelled as a new part.
    if(rewards[randomID].rewardType == RewardType.partUnlock)
		{
			CosmeticItem cosmetic = new CosmeticItem();
  		switch(UnityEngine.Random.Range(0,2))
  		{
  		  case 0 : cosmetic = Shop.Instance.RollLockedItemForLotteryBox(CosmeticItem.ItemType.Hat);  break;
  		  case 1 : cosmetic = Shop.Instance.RollLockedItemForLotteryBox(CosmeticItem.ItemType.Ball);   break;
			}

      Shop.Instance.UnlockPart(cosmetic);
      Shop.Instance.shopPreview.UpdateItemPreview(cosmetic);
      luckyBoxPreview.ShowUnlockedItem(cosmetic);

      rewardAmountTxt.text = cosmetic.ItemName;
      if(cosmetic.IsUnlocked)
      {
        Shop.Instance.EquipObject(cosmetic);
        switch(cosmetic.itemType)
        {
          case CosmeticItem.ItemType.Ball : rewardTxt2.text = Translator.GetString("NewBall", Translator.TextFormatting.ForceTileCase); break;
          case CosmeticItem.ItemType.Hat : rewardTxt2.text = Translator.GetString("NewHat", Translator.TextFormatting.ForceTileCase); break;
        }
      }
	    else
	    {
        rewardTxt2.text = Translator.GetString("NewPart", Translator.TextFormatting.ForceTileCase);
	    }
    }
    else if(rewards[randomID].rewardType == RewardType.tempHat || rewards[randomID].rewardType == RewardType.tempSkin)
    {
			// A temporary reward equips a rolled locked item of the matching kind and restarts the
			// 10-minute timer, so a second win resets the timer rather than stacking.
			CosmeticItem cosmetic = new CosmeticItem();
  		switch(rewards[randomID].rewardType)
  		{
  		  case RewardType.tempHat : cosmetic = Shop.Instance.RollLockedItemForLotteryBox(CosmeticItem.ItemType.Hat);  break;
  		  case RewardType.tempSkin : cosmetic = Shop.Instance.RollLockedItemForLotteryBox(CosmeticItem.ItemType.Ball);   break;
			}
      luckyBoxPreview.ShowTemporaryUnlockedItem(cosmetic);
      Shop.Instance.EquipObject(cosmetic, true);
      StopCoroutine("TemporarySkinCountdown");
      StartCoroutine("TemporarySkinCountdown");

      rewardAmountTxt.text = cosmetic.ItemName;
      rewardTxt2.text = Translator.GetValidatedString("unlockedFor10min");
    }
    else
    {
      // Currency prizes only show their amount here, such as "+50"; ApplyReward pays them when OK
      // is pressed.
      rewardAmountTxt.text = "+" + rewards[randomID].rewardValue.ToString();
      rewardTxt2.text = string.Empty;
    }

		okButtonAfterWin.Show();
    // Input unlocks only after the reveal finishes, and that is when the OK button becomes usable.
    blockButtons = false;
	}

	/// <summary>
	/// Pays the reward and returns the board to idle; slots[randomID].ResetChest moves the winner's
	/// big icon back under its slot.
	/// </summary>
	public void OkButtonPressed()
	{
		if (blockButtons) return;

		SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);

		ApplyReward();
    luckyBoxPreview.HideItem();
		rewardAmountTxt.text = string.Empty;
    rewardTxt2.text = string.Empty;
		rays.Hide();
		raysBig.Hide();

		okButtonAfterWin.Hide();
		winDimmer.Hide();
		BoardManager.Instance.boards[(int)BoardManager.Instance.currentBoard].Show();
  	slots[randomID].ResetChest();
    UpdateBoard();
	}

	/// <summary>
	/// Pays only currency rewards, spawning particles from the rays' position; cosmetic rewards
	/// were already applied during the reveal.
	/// </summary>
	private void ApplyReward()
	{
		switch (rewards[randomID].rewardType)
		{
			case RewardType.balls:
				EnergyManager.Instance.CurrentEnergy += rewards[randomID].rewardValue;
				ParticlesManager.Instance.ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType.ball, rays.transform.position, rewards[randomID].rewardValue);
				break;
			case RewardType.coins:
				CoinsManager.Instance.Coins += rewards[randomID].rewardValue;
				ParticlesManager.Instance.ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType.coin, rays.transform.position, rewards[randomID].rewardValue);
				break;
			case RewardType.keys:
        LevelKeysManager.Instance.AddKeys(rewards[randomID].rewardValue);
				ParticlesManager.Instance.ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType.key, rays.transform.position, rewards[randomID].rewardValue);
				break;
			case RewardType.tempSkin:
      case RewardType.tempHat:
      case RewardType.partUnlock:
				break;
		}
	}

	public void StartLotteryForVideoAd()
	{
		StartLottery(true);
	}

	/// <summary>
	/// WaitForSecondsRealtime ignores Time.timeScale, so the 600 s (10 minutes) pass in real time
	/// even while the game runs at timeScale 0.
	/// </summary>
	IEnumerator TemporarySkinCountdown()
	{
		yield return new WaitForSecondsRealtime(600f);

		Shop.Instance.RestoreEquippedObject();
	}

	/// <summary>
	/// Unlocks the buttons that ButtonVideoAd locked and refreshes the counts and the video button.
	/// </summary>
	public void VideoAdClosed()
	{
		blockButtons = false;
		UpdateBoard();
	}

	private bool CanShowVideoButton()
	{
		return PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.luckyBox);
	}

	/// <summary>
	/// Polls every 0.5 s of real time, with the first check after 1 s, until a video is available
	/// or the board shown is no longer the lucky box.
	/// </summary>
	IEnumerator HiddingVideoButtonFix()
	{
		yield return new WaitForSecondsRealtime(.5f);
		bool canShow = false;
		do
		{
			yield return new WaitForSecondsRealtime(.5f);
			canShow = CanShowVideoButton();
			videoButtonObject.SetActive(canShow);
		}
		while (BoardManager.Instance.currentBoard == BoardManager.Board.luckyBox && !canShow);
	}
}
