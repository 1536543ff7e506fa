/*
 * Records a finished run and fills the results board. SaveRun reads the run's figures from
 * GameManager, the progress controller and the player, and stores each one only when it beats the
 * saved value. On a win it also pays the crown and perfect-combo rewards, then writes the three
 * texts and passes the run's figures to BELNERENInfocCalls.LevelData. Show opens the board after a
 * real-time delay, and the two buttons either start the same level again or unload it and return
 * to the level list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The results board of a level. Each run's progress, best brick, crowns and combo are kept
/// through GameDataManager (apart for the dark variant); new crowns and a perfect combo pay their
/// diamond rewards once per level.
/// </summary>
public class GameOverBoard : MonoBehaviour
{
    private static GameOverBoard instance = null;
    public static GameOverBoard Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(GameOverBoard)) as GameOverBoard;
            return instance;
        }
    }

    public Text progressTxt;
    public Text crownsTxt;
    public Text comboTxt;
    public Transform rewardParticlesTrans;

    public void SaveRun(bool win)
    {
        GameManager gm = GameManager.Instance;
        GameDataManager data = GameDataManager.Instance;
        // Every saved value below goes under this one key, built from the level ID and the
        // dark-mode flag, so each level keeps separate records with dark mode on and off.
        string suffix = data.GetLevelPrefsSuffix(gm.currentLevelID, gm.darkModeEnabled);
        // A win always counts as 100; otherwise the controller's current percent is cut to a whole
        // number, e.g. 57.9 becomes 57.
        int progress = win ? 100 : (int)GameplayProgressController.Instance.currentProgress;
        int brick = PlayerMovingTowards.Instance.currentPlayerBrick.arrayDepth;

        SaveMax(GameDataManager.PrefsType.progress, suffix, progress);
        SaveMax(GameDataManager.PrefsType.bestBrickIndex, suffix, brick);
        SaveMax(GameDataManager.PrefsType.maxCombo, suffix, gm.runMaxCombo);

        int crowns = 0;
        if (win)
        {
            // At most three crowns count, e.g. a run with 4 stores 3; a lost run keeps crowns at 0
            // for the text.
            crowns = Mathf.Min(gm.runCrowns, 3);
            SaveMax(GameDataManager.PrefsType.crowns, suffix, crowns);
            // Loops over the stored best, not this run's count, so a crown reward earned on an
            // earlier run is offered again; e.g. a stored 3 offers crown_1 to crown_3, relying on
            // the crown reward types being consecutive.
            for (int i = 0; i < data.GetIntPerLevelPrefs(GameDataManager.PrefsType.crowns, suffix); i++)
                SceneDiamondsRewardManager.Instance.AddDiamondsRewardIfNeed(SceneDiamondsRewardManager.LevelDiamondRewardType.crown_1 + i, rewardParticlesTrans.position);

            // Needs both a perfect run and a combo reaching the level's maxCombo; the flag is set
            // to 1 directly rather than through SaveMax.
            if (gm.perfectRun && gm.runMaxCombo >= LevelManager.Instance.currentLevelInfo.maxCombo)
            {
                data.SetIntPerLevelPrefs(GameDataManager.PrefsType.isPerfectCombo, suffix, 1);
                SceneDiamondsRewardManager.Instance.AddDiamondsRewardIfNeed(SceneDiamondsRewardManager.LevelDiamondRewardType.perfectCombo, rewardParticlesTrans.position);
            }
        }

        progressTxt.text = progress + "%";
        crownsTxt.text = crowns.ToString();
        comboTxt.text = "x " + gm.runMaxCombo;

        string mode = gm.UseHardMode ? "extreme" : "normal";
        BELNERENInfocCalls.LevelData(gm.currentLevelID, LevelManager.Instance.currentLevelInfo.levelName, mode, MissionsManager.Instance.PlayerLevel,
            Shop.Instance.CurrentBall.itemName, Shop.Instance.CurrentHat.itemName, progress, gm.runMaxCombo, 0,
            BELNERENInfocCalls.GetReviveCoinsTimes(), BELNERENInfocCalls.GetReviveHeartsTimes(), BELNERENInfocCalls.retryAmountForLevelID(gm.currentLevelID, mode),
            BELNERENInfocCalls.GetDiamondsGetsInThisRound(), BELNERENInfocCalls.infocSessionID);
    }

    /// <summary>
    /// Writes only when value is strictly greater: saved 60 with a run of 45 stays 60, and an equal
    /// value writes nothing.
    /// </summary>
    private void SaveMax(GameDataManager.PrefsType type, string suffix, int value)
    {
        if (value > GameDataManager.Instance.GetIntPerLevelPrefs(type, suffix))
            GameDataManager.Instance.SetIntPerLevelPrefs(type, suffix, value);
    }

    /// <summary>
    /// Opens the board after delay seconds of real time.
    /// </summary>
    public void Show(float delay)
    {
        // Stopping by name first means a second Show restarts the wait instead of switching boards
        // twice; real time keeps the delay unaffected by a slowed time scale.
        StopCoroutine("ShowCor");
        StartCoroutine("ShowCor", delay);
    }

    IEnumerator ShowCor(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        BoardManager.Instance.SwitchBoard(BoardManager.Board.gameOver);
    }

    public void ButtonRestart()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        LevelManager.Instance.StartLevelButtonPressed(GameManager.Instance.currentLevelID);
    }

    public void ButtonMenu()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        // Unloading first matters: BackToDefaultBoard clears a temporary unlock only once no level
        // is loaded.
        LevelManager.Instance.UnloadLoadedLevel();
        LevelSelectBoardController.Instance.BackToDefaultBoard();
    }
}
