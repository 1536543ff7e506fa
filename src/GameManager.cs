using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the game: the session at launch, a level's runs (start, pause, continue, game over, win)
/// and the back button. A loaded level starts when the gameplay board shows.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager instance = null;
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(GameManager)) as GameManager;
            return instance;
        }
    }

    public event System.Action OnGameStart;
    public event System.Action OnGameOver;
    public event System.Action OnGameLevelWin;

    public int currentLevelID;
    public bool levelWin;
    /// <summary>
    /// Set while the next start continues the game from continueGameFromBrick.
    /// </summary>
    public bool continueGame;
    public int continueGameFromBrick;
    /// <summary>
    /// The level is played in its dark variant, chosen on its card: hard to see and kept apart in
    /// the saved progress.
    /// </summary>
    public bool darkModeEnabled;
    public int realSessionNumber;
    public bool paused;
    public bool playing;

    /// <summary>
    /// Counted for the results board: crowns of the checkpoints and the end reached in one go, the
    /// longest run of taps, and whether every tap came and no continue was needed.
    /// </summary>
    [HideInInspector]
    public int runCrowns;
    [HideInInspector]
    public int runCombo;
    [HideInInspector]
    public int runMaxCombo;
    [HideInInspector]
    public bool perfectRun;

    public bool UseHardMode
    {
        get { return darkModeEnabled; }
    }

    public bool EnabledNoAds
    {
        get { return GameDataManager.GetInt(GameDataManager.PrefsType.noAds, 0) == 1; }
    }

    void Awake()
    {
        realSessionNumber = GameDataManager.GetInt(GameDataManager.PrefsType.SessionNumber, 0) + 1;
        GameDataManager.SetInt(GameDataManager.PrefsType.SessionNumber, realSessionNumber);
    }

    void Start()
    {
        if (GameDataManager.GetApplicationLaunchType == GameDataManager.ApplicationLaunchType.firstLaunch)
            GameDataManager.SetInt(GameDataManager.PrefsType.FirstLaunchDay, GameTimer.Instance.GetNowDays());

        BoardManager.Instance.OnBoardShow += HandleOnBoardShow;
        DetectAndroidPerformance.Instance.AdjustFramerate();
        if (PluginsBinding.Instance.galmelorDebug)
            DetectAndroidPerformance.Instance.PrintDetails();

        BELNERENProvider.InitBELNEREN();
        BELNERENInfocCalls.infocSessionID = realSessionNumber;
        BELNERENInfocCalls.ServiceActive();
        BELNERENInfocCalls.GameShowStart();
        BELNERENInfocCalls.DancingBallPublic();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            BELNERENInfocCalls.GameShowClose();
            if (playing && !paused)
                SetPause(true);
        }
        else if (Time.frameCount > 1)
            BELNERENInfocCalls.GameShowStart();
    }

    void OnApplicationQuit()
    {
        BELNERENInfocCalls.GameShowClose();
    }

    void HandleOnBoardShow(BoardManager.Board board)
    {
        if (board == BoardManager.Board.gameplay && LevelManager.Instance.isLevelLoaded && !playing)
            StartGame();
    }

    private void StartGame()
    {
        playing = true;
        paused = false;
        levelWin = false;
        Time.timeScale = 1f;
        runCrowns = 0;
        runCombo = 0;
        runMaxCombo = 0;
        perfectRun = !continueGame;
        ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.none;
        BELNERENInfocCalls.retryAmountIncreaseForLevelID(currentLevelID, UseHardMode ? "extreme" : "normal");

        if (OnGameStart != null)
            OnGameStart();

        PlayerMovingTowards.Instance.StartRun();
        GameTimer.Instance.StartTimer();

        if (!continueGame)
            StartCoroutine(PlayKraken());
    }

    /// <summary>
    /// A level with a kraken plays it from its start, once the level's objects have started: the
    /// full scene takes the ball away, or only its simple animation runs.
    /// </summary>
    private IEnumerator PlayKraken()
    {
        yield return null;
        KrakenCutScene kraken = FindObjectOfType<KrakenCutScene>();
        if (kraken != null)
        {
            kraken.Play();
            kraken.PlayKrakenScene();
            kraken.HidePlayerBall();
        }
    }

    /// <summary>
    /// Ends the run without a result, e.g. when the level is unloaded.
    /// </summary>
    public void StopGame()
    {
        if (!playing)
            return;

        playing = false;
        paused = false;
        Time.timeScale = 1f;
        GameTimer.Instance.StopTimer();
        PlayerMovingTowards.Instance.StopRun();
    }

    public void AddCombo()
    {
        runCombo++;
        runMaxCombo = Mathf.Max(runMaxCombo, runCombo);
    }

    /// <summary>
    /// A missed or unneeded tap: a life is lost; the prelude level goes on by itself, otherwise
    /// the continue board opens while revives are left (with a new player's gift over it), else
    /// the results board.
    /// </summary>
    public void GameOver(ExponeaManager.EndLevelParameters.DeathCause cause)
    {
        StopGame();
        ExponeaManager.Instance.endLevelParameters.deathCause = cause;
        if (OnGameOver != null)
            OnGameOver();

        TutorialManager.Instance.ShowGameOverCause();
        EnergyManager.Instance.DecreaseEnergy();
        GameOverBoard.Instance.SaveRun(false);

        if (currentLevelID == 2 && GameDataManager.Instance.GetLevelProgress(2, false) < 100)
        {
            continueGame = true;
            ContinueFromCheckpointController.Instance.ContinueInPreludeAutomatically();
        }
        else if (!ContinueFromCheckpointController.Instance.UsedAllRevivesInThisGame())
        {
            continueGame = true;
            BoardManager.Instance.SwitchBoard(BoardManager.Board.continueFromCheckpoint);
            if (NewPlayerGiftControler.Instance.NeedToAddAdditionalHearts() || NewPlayerGiftControler.Instance.CanShow())
                BoardManager.Instance.SwitchBoard(BoardManager.Board.newPlayerFreeGift);
        }
        else
        {
            continueGame = false;
            GameTimer.Instance.startStep = 0;
            GameOverBoard.Instance.Show(1f);
        }
    }

    /// <summary>
    /// The ball reached the last brick: the run is saved, the next levels open, and the golden key
    /// popup or the results board follows.
    /// </summary>
    public void LevelWin()
    {
        StopGame();
        levelWin = true;
        runCrowns++;
        ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.level_completed;
        GameOverBoard.Instance.SaveRun(true);
        if (OnGameLevelWin != null)
            OnGameLevelWin();

        KrakenCutScene kraken = FindObjectOfType<KrakenCutScene>();
        if (kraken != null)
            kraken.PlayFinishAnim();

        GameDataManager.Instance.UpdateUnlockedLevels();
        BELNERENInfocCalls.LevelComplete(currentLevelID, LevelManager.Instance.currentLevelInfo.levelName, UseHardMode ? "extreme" : "normal", MissionsManager.Instance.PlayerLevel, BELNERENInfocCalls.retryAmountForLevelID(currentLevelID, UseHardMode ? "extreme" : "normal"), 0);
        continueGame = false;
        GameTimer.Instance.startStep = 0;

        DailyBonusController.Instance.AddCounterForShowGoldenKeyPopup();
        if (DailyBonusController.Instance.CanShowGoldenKeyPopup())
            BoardManager.Instance.SwitchBoard(BoardManager.Board.goldenKeyPopup);
        else
            GameOverBoard.Instance.Show(1f);
    }

    /// <summary>
    /// Plays the loaded level again from continueGameFromBrick.
    /// </summary>
    public void GameContinueCurrentLevel(bool fromPrelude)
    {
        continueGame = true;
        GameTimer.Instance.startStep = continueGameFromBrick;
        LevelManager.Instance.LoadLevel(currentLevelID, continueGameFromBrick);
        BoardManager.Instance.SwitchBoard(BoardManager.Board.gameplay);
    }

    public void SetPause(bool pause)
    {
        paused = pause && playing;
        GameTimer.Instance.DisableSlowDown();
        Time.timeScale = paused ? 0f : 1f;
        if (paused)
            BoardManager.Instance.SwitchBoard(BoardManager.Board.pause);
        else if (LevelManager.Instance.isLevelLoaded && BoardManager.Instance.currentBoard != BoardManager.Board.gameplay)
            BoardManager.Instance.SwitchBoard(BoardManager.Board.gameplay);
    }

    public void BackButton(bool playSound = true)
    {
        if (BoardManager.Instance.blockBackButton)
            return;

        if (playSound)
            SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

        switch (BoardManager.Instance.currentBoard)
        {
            case BoardManager.Board.level:
                break;
            case BoardManager.Board.gameplay:
                SetPause(true);
                break;
            case BoardManager.Board.pause:
                PauseBoardController pauseBoard = FindObjectOfType<PauseBoardController>();
                if (!pauseBoard.countdownIsRunning)
                    pauseBoard.StartCountdown();
                break;
            case BoardManager.Board.continueFromCheckpoint:
                ContinueFromCheckpointController.Instance.BackButton();
                break;
            case BoardManager.Board.dailyBonus when playSound:
                // The board's own back; it closes the board through BackButton(false).
                DailyBonusController.Instance.DailyBonusButtonBack();
                break;
            case BoardManager.Board.goldenKeyPopup:
                // The popup came instead of the won level's results board: closing it shows them.
                GameOverBoard.Instance.Show(0f);
                break;
            default:
                BoardManager.Instance.BackBoard();
                break;
        }
    }

    /// <summary>
    /// The pause board's restart button: the level again from its start.
    /// </summary>
    public void RestartLevel()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        LevelManager.Instance.StartLevelButtonPressed(currentLevelID);
    }

    /// <summary>
    /// The pause board's menu button: back to the level list.
    /// </summary>
    public void BackToMenu()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        LevelManager.Instance.UnloadLoadedLevel();
        LevelSelectBoardController.Instance.BackToDefaultBoard();
    }

    public void ShowKeysShop()
    {
        CurrencyShopController.Instance.Show(CurrencyShopController.ShopType.keys);
    }

    public void ShowReviveShop()
    {
        CurrencyShopController.Instance.Show(CurrencyShopController.ShopType.hearts);
    }

    public void ShowLuckyBox()
    {
        BoardManager.Instance.SwitchBoard(BoardManager.Board.luckyBox);
    }

    public void ButtonBuySpecialOfferSkin()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.specialOfferSkin);
    }
}
