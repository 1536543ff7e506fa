/*
 * Runs the revive board shown after a failed run, and lets the player pay to continue. When
 * BoardManager shows the continueFromCheckpoint board, UpdateBoard chooses between two offers. One
 * is a coin-paid continue from a checkpoint, used when progress is within 15 points past either
 * checkpoint or forceCheckpoint is set. The other is a heart-paid continue from the player's
 * current brick, with a 5-second countdown. Confirming writes the chosen brick into
 * GameManager.continueGameFromBrick and resumes the level through HideAnim. Heart continues also
 * switch on an autoplayer, which DisableAutoplayerCor turns off 3 seconds after the next
 * OnGameStart; GameManager events keep the revive counter and autoplayer state in step.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ContinueFromCheckpointController : MonoBehaviour
{
	/// <summary>
	/// Finds the scene's component on first use and caches it. Returns null when none exists, so
	/// callers need to check the result.
	/// </summary>
	public static ContinueFromCheckpointController Instance
	{
		get
		{
			if (ContinueFromCheckpointController.instance == null)
			{
				ContinueFromCheckpointController.instance = (UnityEngine.Object.FindObjectOfType(typeof(ContinueFromCheckpointController)) as ContinueFromCheckpointController);
				if (ContinueFromCheckpointController.instance == null)
				{
					return null;
				}
			}
			return ContinueFromCheckpointController.instance;
		}
	}

	/// <summary>
	/// Hooks into board and game events and starts with the autoplayer countdown UI hidden.
	/// </summary>
	private void Start()
	{
		BoardManager.Instance.OnBoardShow += this.HandleOnBoardShow;
		this.autoplayerTimer.enabled = false;
		this.autplayerText.enabled = false;
		this.autoplayerAfterContinue = false;
		GameManager.Instance.OnGameStart += this.HandleGameStart;
		GameManager.Instance.OnGameLevelWin += this.HandleGameEnd;
		GameManager.Instance.OnGameOver += this.HandleGameEnd;
	}

	private void HandleOnBoardShow(BoardManager.Board board)
	{
		if (board == BoardManager.Board.continueFromCheckpoint)
		{
			this.HandleShow();
		}
	}

	/// <summary>
	/// A start with continueGame set counts as one more revive, and a fresh start resets the count.
	/// The autoplayer countdown only begins when the revive was a heart continue that enabled it.
	/// </summary>
	private void HandleGameStart()
	{
		if (GameManager.Instance.continueGame)
		{
			this.showCounter++;
			if (this.autoplayerAfterContinue)
			{
				base.StartCoroutine("DisableAutoplayerCor");
				return;
			}
		}
		else
		{
			this.showCounter = 0;
		}
	}

	/// <summary>
	/// The coroutine can be stopped by name only because it was started by name.
	/// </summary>
	public void HandleGameEnd()
	{
		base.StopCoroutine("DisableAutoplayerCor");
		if (this.autoplayerAfterContinue)
		{
			this.autoplayerAfterContinue = false;
			this.autoplayerTimer.enabled = false;
			this.autplayerText.enabled = false;
			Settings.Instance.autoplayerObject.SetActive(false);
		}
	}

	/// <summary>
	/// For example, with a limit of 2 and two continued starts this game, showCounter is 2 and the
	/// method returns true.
	/// </summary>
	public bool UsedAllRevivesInThisGame()
	{
		return this.showCounter >= ParametersFromConfig.MAX_REVIVES_PER_ONE_GAME_NEW;
	}

	public void HandleShow()
	{
		// Hides both panel groups instantly, so UpdateBoard can animate in only the one it picks.
		this.heartsSystemObjectsAnim.HideImmediately();
		this.coinsSystemObjectsAnim.HideImmediately();
		this.coinsIAPButtonAnimSLOW.HideImmediately();
		this.timerHeartSystem.fillAmount = 1f;
		this.UpdateBoard();
		this.blockInput = false;
		ReviveManager.Instance.CacheWideoAd();
		BELNERENInfocCalls.Revive((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, GameManager.Instance.UseHardMode ? "extreme" : "normal", BELNERENInfocCalls.ReviveAction.display_interface, BELNERENInfocCalls.GetReviveTimes());
	}

	public void UpdateBoard()
	{
		int checkpoint1Progress = GameplayProgressController.Instance.GetProgressOfBrick(LevelManager.Instance.currentLevelInfo.checkpoint1BrickID);
		int checkpoint2Progress = GameplayProgressController.Instance.GetProgressOfBrick(LevelManager.Instance.currentLevelInfo.checkpoint2BrickID);
		// Progress is read as a percent. Example: with checkpoint 1 at 40 and progress 47,
		// progress falls in [40, 55), so the coin board is chosen. With progress 60 and checkpoint
		// 2 at 80, the heart board is chosen. DisableCheckpointsInCurrentLevel overrides even
		// forceCheckpoint.
		if (!this.DisableCheckpointsInCurrentLevel() && (this.forceCheckpoint || ((int)GameplayProgressController.Instance.currentProgress >= checkpoint1Progress && (int)GameplayProgressController.Instance.currentProgress < checkpoint1Progress + 15) || ((int)GameplayProgressController.Instance.currentProgress >= checkpoint2Progress && (int)GameplayProgressController.Instance.currentProgress < checkpoint2Progress + 15)))
		{
			this.currentBoard = ContinueFromCheckpointController.Board.coinsSystem;
			this.heartsSystemObjectsAnim.Hide(null);
			this.coinsSystemObjectsAnim.Show(null);
		}
		else
		{
			this.currentBoard = ContinueFromCheckpointController.Board.heartsSystem;
			this.heartsSystemObjectsAnim.Show(null);
			this.coinsSystemObjectsAnim.Hide(null);
			// Stopping before starting keeps a single countdown running when the board is rebuilt.
			base.StopCoroutine("HeartSystemTimer");
			base.StartCoroutine("HeartSystemTimer");
		}
		// On level ID 2 the continue costs nothing, so the OK buttons stay visible even at zero
		// coins or hearts.
		bool paidContinue = GameManager.Instance.currentLevelID != 2;
		switch (this.currentBoard)
		{
		case ContinueFromCheckpointController.Board.coinsSystem:
		{
			this.currentProgressFill.fillAmount = (int)GameplayProgressController.Instance.currentProgress * 0.01f;
			int checkpointProgress;
			// Below checkpoint 2 the board uses checkpoint 1, otherwise checkpoint 2. With
			// forceCheckpoint, this can pick a checkpoint well behind current progress.
			if ((int)GameplayProgressController.Instance.currentProgress < checkpoint2Progress)
			{
				checkpointProgress = checkpoint1Progress;
				this.continueFromBrickID = LevelManager.Instance.currentLevelInfo.checkpoint1BrickID;
			}
			else
			{
				checkpointProgress = checkpoint2Progress;
				this.continueFromBrickID = LevelManager.Instance.currentLevelInfo.checkpoint2BrickID;
			}
			Vector3 localPosition = this.revivePointMarker.localPosition;
			// Maps 0–100% onto x from -285 to 285. For example, a checkpoint at 40 gives -285 +
			// 0.4 × 570 = -57.
			localPosition.x = -285f + checkpointProgress * 0.01f * 570f;
			this.revivePointMarker.localPosition = localPosition;
			this.checkpointProgressFill.fillAmount = checkpointProgress * 0.01f;
			this.checkpointProgressFillHeartsSystem.fillAmount = checkpointProgress * 0.01f;
			this.checkpointProgressTxt.text = checkpointProgress + "%";
			// With no coins on a paid level, OK is replaced by the rewarded-video button and the
			// coin purchase button.
			if (paidContinue && CoinsManager.Instance.Coins <= 0)
			{
				this.okButtonCoinsObj.SetActive(false);
				this.videoAdButtonCoinsObj.SetActive(true);
				this.okButtonHeartsObj.SetActive(false);
				this.heartIAPButton.SetActive(false);
				this.coinsIAPButton.SetActive(true);
				this.coinsIAPButtonAnimSLOW.Show(null);
			}
			else
			{
				this.okButtonCoinsObj.SetActive(true);
				this.videoAdButtonCoinsObj.SetActive(false);
				this.okButtonHeartsObj.SetActive(false);
				this.heartIAPButton.SetActive(false);
				this.coinsIAPButton.SetActive(false);
			}
			this.currentContinueType = ContinueFromCheckpointController.ContinueType.fromCheckpoint;
			break;
		}
		case ContinueFromCheckpointController.Board.heartsSystem:
			this.progressForHeartsTxt.text = string.Empty + (int)GameplayProgressController.Instance.currentProgress + "%";
			this.okButtonCoinsObj.SetActive(false);
			this.videoAdButtonCoinsObj.SetActive(false);
			if (paidContinue && ReviveManager.Instance.Hearts <= 0)
			{
				this.okButtonHeartsObj.SetActive(false);
				this.heartIAPButton.SetActive(true);
				this.revivesCountTxt.text = "+10";
				this.coinsIAPButton.SetActive(false);
			}
			else
			{
				this.okButtonHeartsObj.SetActive(true);
				this.heartIAPButton.SetActive(false);
				this.coinsIAPButton.SetActive(false);
			}
			// A heart continue resumes from the brick the player is on, not from a checkpoint.
			this.continueFromBrickID = PlayerMovingTowards.Instance.currentPlayerBrick.arrayDepth;
			this.currentContinueType = ContinueFromCheckpointController.ContinueType.heartSystem;
			break;
		}
	}

	public void BackButton()
	{
		this.BackButton(true);
	}

	/// <summary>
	/// Back on the heart board, once progress has reached checkpoint 1, turns the offer into the
	/// coin checkpoint continue instead of closing. A second back, or back on the coin board, goes
	/// to game over. The heart countdown also ends up here, silently.
	/// </summary>
	private void BackButton(bool playSound)
	{
		if (BoardManager.Instance.currentBoard != BoardManager.Board.continueFromCheckpoint)
		{
			return;
		}
		if (this.currentBoard == ContinueFromCheckpointController.Board.heartsSystem && (int)GameplayProgressController.Instance.currentProgress >= GameplayProgressController.Instance.GetProgressOfBrick(LevelManager.Instance.currentLevelInfo.checkpoint1BrickID) && !this.DisableCheckpointsInCurrentLevel())
		{
			this.forceCheckpoint = true;
			this.UpdateBoard();
			return;
		}
		if (playSound)
		{
			SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
		}
		this.HideContinueWindow();
	}

	/// <summary>
	/// Clears continueGame so the next start counts as fresh and resets showCounter.
	/// </summary>
	private void HideContinueWindow()
	{
		this.forceCheckpoint = false;
		GameManager.Instance.continueGame = false;
		GameTimer.Instance.startStep = 0;
		GameOverBoard.Instance.Show(0f);
	}

	/// <summary>
	/// Does nothing unless the revive board is current. Spends one coin on paid levels; if there
	/// are no coins, it opens the coin shop instead. The daily coin mission counter advances even
	/// on a free continue.
	/// </summary>
	public void OkButtonCoins()
	{
		if (BoardManager.Instance.currentBoard != BoardManager.Board.continueFromCheckpoint)
		{
			return;
		}
		bool paidContinue = GameManager.Instance.currentLevelID != 2;
		if (!paidContinue || CoinsManager.Instance.Coins > 0)
		{
			this.forceCheckpoint = false;
			DailyBonusController.Instance.AddCounter(DailyMissionFrame.DailyMissionType.useCoins, 1);
			if (paidContinue)
			{
				CoinsManager.Instance.Coins--;
				this.ShowSpendCoinAnim();
			}
			this.HideBoardAndContinueGame();
			return;
		}
		CurrencyShopController.Instance.Show(CurrencyShopController.ShopType.coins);
	}

	/// <summary>
	/// Spends one heart through ReviveManager on paid levels, or opens the revive shop when none
	/// are left.
	/// </summary>
	public void OkButtonHearts()
	{
		if (BoardManager.Instance.currentBoard != BoardManager.Board.continueFromCheckpoint)
		{
			return;
		}
		bool paidContinue = GameManager.Instance.currentLevelID != 2;
		if (!paidContinue || ReviveManager.Instance.Hearts > 0)
		{
			this.forceCheckpoint = false;
			if (paidContinue)
			{
				ReviveManager.Instance.UseRevive();
				this.ShowSpendHeartAnim();
			}
			this.HideBoardAndContinueGame();
			return;
		}
		GameManager.Instance.ShowReviveShop();
	}

	public void ShowVideoForCoinsButton()
	{
		if (BoardManager.Instance.currentBoard != BoardManager.Board.continueFromCheckpoint)
		{
			return;
		}
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
		PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.addCoins);
	}

	public void OkButtonHeartsIAP()
	{
		if (BoardManager.Instance.currentBoard != BoardManager.Board.continueFromCheckpoint)
		{
			return;
		}
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
		// Stops the countdown so it can't close the board while the purchase is pending.
		// AfterBuySuccessful and AfterBuyFailed restart it via UpdateBoard.
		base.StopCoroutine("HeartSystemTimer");
		PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.revivePack1);
	}

	public void HideBoardAndContinueGame()
	{
		// Analytics logs the revive count before it is incremented.
		BELNERENInfocCalls.Revive((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, GameManager.Instance.UseHardMode ? "extreme" : "normal", BELNERENInfocCalls.ReviveAction.continue_btn, BELNERENInfocCalls.GetReviveTimes());
		BELNERENInfocCalls.IncreaseReviveTimes();
		GameManager.Instance.continueGameFromBrick = this.continueFromBrickID;
		// Back stays blocked until HideAnim resumes the level.
		BoardManager.Instance.blockBackButton = true;
		BoardManager.Instance.boards[(int)BoardManager.Board.continueFromCheckpoint].HideControls();
		base.StopCoroutine("HideAnim");
		base.StartCoroutine("HideAnim", !this.restartLeveAfterEnergyPanelClose);
		if (this.restartLeveAfterEnergyPanelClose)
		{
			// The restart flag is one-shot and is cleared after it has been passed to HideAnim.
			this.restartLeveAfterEnergyPanelClose = false;
		}
	}

	private IEnumerator HideAnim(bool showCrownsAnim)
	{
		// A heart continue waits 0.5 s of real time, unaffected by timeScale. It then enables the
		// autoplayer before the level resumes, so HandleGameStart finds autoplayerAfterContinue
		// set.
		if (this.currentContinueType == ContinueFromCheckpointController.ContinueType.heartSystem)
		{
			base.StopCoroutine("HeartSystemTimer");
			yield return new WaitForSecondsRealtime(0.5f);
			this.EnableAutoplayerAfterContinue();
		}
		GameManager.Instance.GameContinueCurrentLevel(false);
		BoardManager.Instance.blockBackButton = false;
		yield return null;
	}

	public void EnableAutoplayerAfterContinue()
	{
		this.autoplayerAfterContinue = true;
		Settings.Instance.autoplayerObject.SetActive(true);
	}

	private IEnumerator DisableAutoplayerCor()
	{
		// The countdown uses scaled Time.time. The fill drops from 1 to 0 over 3 s.
		float autoplayerDuration = 3f;
		float startTime = Time.time;
		float endTime = startTime + autoplayerDuration;
		Color opaque = Color.white;
		Color transparent = opaque;
		transparent.a = 0f;
		this.autoplayerTimer.fillAmount = 1f;
		this.autoplayerTimer.enabled = true;
		this.autplayerText.enabled = true;
		this.autplayerText.color = opaque;
		do
		{
			this.autoplayerTimer.fillAmount = 1f - (Time.time - startTime) / autoplayerDuration;
			// The text fades out only in the last sixth (0.5 s). For example, at fill 0.1 its
			// alpha is 0.6.
			if (this.autoplayerTimer.fillAmount < 0.16666667f)
			{
				this.autplayerText.color = Color.Lerp(transparent, opaque, this.autoplayerTimer.fillAmount * 6f);
			}
			yield return null;
		}
		while (Time.time < endTime);
		this.autoplayerAfterContinue = false;
		this.autoplayerTimer.enabled = false;
		this.autplayerText.enabled = false;
		Settings.Instance.autoplayerObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Called after a coin video ad. It forces the checkpoint offer, shows OK in place of the video
	/// button, then presses OK after 0.75 s. OkButtonCoins clears forceCheckpoint only if it can
	/// proceed.
	/// </summary>
	public void ActionAfterCoinVideoAd()
	{
		this.forceCheckpoint = true;
		base.StopCoroutine("ActionAfterCoinVideoAdCor");
		base.StartCoroutine("ActionAfterCoinVideoAdCor");
	}

	private IEnumerator ActionAfterCoinVideoAdCor()
	{
		this.okButtonCoinsObj.SetActive(true);
		this.videoAdButtonCoinsObj.SetActive(false);
		yield return new WaitForSecondsRealtime(0.75f);
		this.OkButtonCoins();
		yield break;
	}

	private void ShowSpendCoinAnim()
	{
		// Flies one coin sprite from the video button's position to the board's coin target.
		ParticlesManager.Instance.ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType.coin, this.videoAdButtonCoinsObj.transform.position, ParticlesManager.Instance.spriteAnimTarget_boardsWithoutTopBar[(int)SpriteParticleAnim.SpriteType.coin].position, 1);
	}

	private void ShowSpendHeartAnim()
	{
		ParticlesManager.Instance.ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType.heart, this.timerHeartSystem.transform.position, ParticlesManager.Instance.spriteAnimTarget_boardsWithoutTopBar[(int)SpriteParticleAnim.SpriteType.heart].position, 1);
	}

	/// <summary>
	/// A 5-second countdown driven by scaled deltaTime. It quits after any frame in which the board
	/// has switched to coins. On expiry it calls BackButton(false), which either offers the
	/// checkpoint or ends the game.
	/// </summary>
	private IEnumerator HeartSystemTimer()
	{
		float duration = 5f;
		float time = 0f;
		do
		{
			time += Time.deltaTime;
			this.timerHeartSystem.fillAmount = 1f - time / duration;
			yield return null;
			if (this.currentBoard != ContinueFromCheckpointController.Board.heartsSystem)
			{
				yield break;
			}
		}
		while (time < duration);
		this.timerHeartSystem.fillAmount = 0f;
		this.BackButton(false);
		yield break;
	}

	/// <summary>
	/// Rebuilds the board so it shows what the purchase bought. Then, after 0.75 s, it presses OK
	/// for whichever offer is current, if the revive board is still shown.
	/// </summary>
	public void AfterBuySuccessful()
	{
		if (BoardManager.Instance.currentBoard != BoardManager.Board.continueFromCheckpoint)
		{
			return;
		}
		this.forceCheckpoint = false;
		this.UpdateBoard();
		base.StartCoroutine("ActionBuySuccessfulCor");
	}

	private IEnumerator ActionBuySuccessfulCor()
	{
		yield return new WaitForSecondsRealtime(0.75f);
		if (BoardManager.Instance.currentBoard != BoardManager.Board.continueFromCheckpoint)
		{
			yield break;
		}
		if (this.currentBoard == ContinueFromCheckpointController.Board.heartsSystem)
		{
			this.OkButtonHearts();
		}
		else if (this.currentBoard == ContinueFromCheckpointController.Board.coinsSystem)
		{
			this.OkButtonCoins();
		}
		yield break;
	}

	public void AfterBuyFailed()
	{
		this.forceCheckpoint = false;
		this.UpdateBoard();
	}

	public void ContinueInPreludeAutomatically()
	{
		// Continues from the current brick after a 1-second Invoke, which uses scaled time. Back
		// stays blocked during the delay.
		GameManager.Instance.continueGameFromBrick = PlayerMovingTowards.Instance.currentPlayerBrick.arrayDepth;
		BoardManager.Instance.blockBackButton = true;
		base.Invoke("InvokeContinueInPreludeAutomatically", 1f);
	}

	private void InvokeContinueInPreludeAutomatically()
	{
		this.EnableAutoplayerAfterContinue();
		// Passes true here, whereas HideAnim passes false.
		GameManager.Instance.GameContinueCurrentLevel(true);
		BoardManager.Instance.blockBackButton = false;
	}

	public bool DisableCheckpointsInCurrentLevel()
	{
		// True only on level ID 11, while its progress is below 100 or level 3's progress is 0.
		return GameManager.Instance.currentLevelID == 11 && (GameDataManager.Instance.GetLevelProgress(11, false) < 100 || GameDataManager.Instance.GetLevelProgress(3, false) == 0);
	}

	private static ContinueFromCheckpointController instance = null;

	public GameObject okButtonCoinsObj;

	public GameObject okButtonHeartsObj;

	public GameObject videoAdButtonCoinsObj;

	public GameObject heartIAPButton;

	public GameObject coinsIAPButton;

	/// <summary>
	/// Revives used in the current game; it is compared against the config limit.
	/// </summary>
	private int showCounter;

	public GuiRectAnim coinsIAPButtonAnimSLOW;

	public Image checkpointProgressFill;

	public Image checkpointProgressFillHeartsSystem;

	public Image timerHeartSystem;

	public Image currentProgressFill;

	public Text checkpointProgressTxt;

	public Text progressForHeartsTxt;

	public Text revivesCountTxt;

	public GameObject labelCoinsSystem;

	public GameObject labelHeartsSystem;

	public GameObject descriptionHeartsSystem;

	public GameObject progressFrame;

	public GuiRectAnim heartsSystemObjectsAnim;

	public GuiRectAnim coinsSystemObjectsAnim;

	public Transform revivePointMarker;

	private bool blockInput;

	/// <summary>
	/// Set when a continue turns the autoplayer on, and cleared when DisableAutoplayerCor finishes
	/// or the game ends.
	/// </summary>
	private bool autoplayerAfterContinue;

	/// <summary>
	/// The offer UpdateBoard last chose; it decides what back, the timer and post-purchase actions
	/// do.
	/// </summary>
	private ContinueFromCheckpointController.Board currentBoard;

	/// <summary>
	/// When true, the checkpoint offer is used regardless of progress. It is cleared on confirm,
	/// purchase result or game over.
	/// </summary>
	private bool forceCheckpoint;

	public bool restartLeveAfterEnergyPanelClose;

	private int endGameAdOnSkipInterval = 3;

	public ContinueFromCheckpointController.ContinueType currentContinueType;

	/// <summary>
	/// The brick the next continue starts from: either a checkpoint brick ID or the player's
	/// current arrayDepth.
	/// </summary>
	private int continueFromBrickID;

	public Image autoplayerTimer;

	public Text autplayerText;

	private enum Board
	{
		coinsSystem,
		heartsSystem
	}

	public enum ContinueType
	{
		fromCheckpoint,
		heartSystem
	}
}
