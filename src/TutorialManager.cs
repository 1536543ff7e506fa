/*
 * Shows per-level tutorial popups and "don't tap" warnings at given timer steps, and tells callers
 * whether game-over protection is active. On game start it subscribes HandleOnStep to GameTimer
 * only when the current level has a tutorial or protection entry, and it sets
 * gameOverProtectionToFirstInput. On a win or a game over it unsubscribes, cancels pending
 * invokes, hides any visible popup and retires entries for levels that have reached 100 percent
 * progress. Tutorial popups may slow the timer, and HandleInputDown hides them and lifts the
 * slowdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    #region Structure

    [System.Serializable]
    public class TutorialInfo
    {
        public enum Action { slowDownToStop, slowDown, message }
        public string description;
        public int onStep;
        public Action action;
        public Color popupColor;
        public LevelManager.LevelID levelID; //targeted level, set to None to disable
    }

    [System.Serializable]
    public class GameOverProtectionInfo
    {
        public int fromStep;
        public int toStep;
        public LevelManager.LevelID levelID; //targeted level, set to None to disable
    }

    #endregion

    #region Members

    private static TutorialManager instance;
    private Text tutorialMessageTxt;
    public Color gameOverProtectionMessageColor;
    public TutorialInfo[] tutorialInfo;
    public GameOverProtectionInfo[] gameOverProtectionInfo;
    public GuiImageAnim tutorialMessageAnim;
    public bool gameOverProtectionToFirstInput;

    #endregion

    #region Properties

	public static TutorialManager Instance
	{
		get
		{
            // Finds the scene's TutorialManager lazily and caches it. While none exists it returns
            // null and searches again on every call.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
                if (instance == null)
                {
                    return null;
                }
            }
			return instance;
		}
	}
    public bool GameOverProtection
    {
        get
        {
            // While this flag is set, protection is on regardless of level or step.
            // HandleLevelStart sets it at every start outside hard mode.
            if (gameOverProtectionToFirstInput)
                return true;

            for (int i = 0; i < gameOverProtectionInfo.Length; i++)
            {
                // The range is inclusive at both ends and is compared with the player's current
                // brick depth. For example, fromStep 10 and toStep 12 protect depths 10, 11 and
                // 12. A match also makes the popup blink, so reading this property has a visible
                // effect.
                if ((int)gameOverProtectionInfo[i].levelID == GameManager.Instance.currentLevelID && PlayerMovingTowards.Instance.currentPlayerBrick.arrayDepth >= gameOverProtectionInfo[i].fromStep && PlayerMovingTowards.Instance.currentPlayerBrick.arrayDepth <= gameOverProtectionInfo[i].toStep)
                {
                    BlinkGameOverProtectionMessage();
                    return true;
                }
            }
            return false;
        }
    }

    #endregion

    #region Methods

    void Start()
    {
        tutorialMessageTxt = tutorialMessageAnim.GetComponentInChildren<Text>();
        // Winning and game over share one end handler.
        GameManager.Instance.OnGameStart += HandleLevelStart;
        GameManager.Instance.OnGameLevelWin += HandleLevelEnd;
        GameManager.Instance.OnGameOver += HandleLevelEnd;
        enabled = false;
        // Also runs at start, so levels that are already finished never show their tutorials.
        DisableTutorialsIfLevelIsDone();
    }

    /// <summary>
    /// Matching entries are retargeted to none rather than removed. The serialized arrays keep
    /// their length but are changed for the rest of the session.
    /// </summary>
    private void DisableTutorialsIfLevelIsDone()
    {
        for (int i = 0; i < tutorialInfo.Length; i++)
        {
            if (tutorialInfo[i].levelID != LevelManager.LevelID.none 
                && GameDataManager.Instance.GetLevelProgress((int)tutorialInfo[i].levelID, false) >= 100)
                tutorialInfo[i].levelID = LevelManager.LevelID.none;
        }

        for (int i = 0; i < gameOverProtectionInfo.Length; i++)
        {
            if (gameOverProtectionInfo[i].levelID != LevelManager.LevelID.none
                && GameDataManager.Instance.GetLevelProgress((int)gameOverProtectionInfo[i].levelID, false) >= 100)
                gameOverProtectionInfo[i].levelID = LevelManager.LevelID.none;
        }
    }

    private void HandleLevelStart()
    {
        if (GameManager.Instance.UseHardMode)
            return;
        
        // The handler is subscribed only when some entry targets this level. The second loop runs
        // only if the first found nothing.
        bool hasTutorialForLevel = false;
        for (int i = 0; i < tutorialInfo.Length; i++)
        {
            if ((int)tutorialInfo[i].levelID == GameManager.Instance.currentLevelID)
            {
                hasTutorialForLevel = true;
                break;
            }
        }
        if (!hasTutorialForLevel)
        {
            for (int i = 0; i < gameOverProtectionInfo.Length; i++)
            {
                if ((int)gameOverProtectionInfo[i].levelID == GameManager.Instance.currentLevelID)
                {
                    hasTutorialForLevel = true;
                    break;
                }
            }
        }
        if (hasTutorialForLevel)
            GameTimer.Instance.OnStep += HandleOnStep;

        gameOverProtectionToFirstInput = true;
        // Resets the popup scale, which the blink coroutine changes.
        tutorialMessageAnim.transform.localScale = Vector3.one;
    }

    private void HandleLevelEnd()
    {
        // Removing a handler that was never added has no effect, so this runs even when
        // HandleLevelStart skipped the subscription.
        GameTimer.Instance.OnStep -= HandleOnStep;
        // Drops any pending InvokedGameOverProtectionHide so it does not fire after the level has
        // ended.
        CancelInvoke();
        if (tutorialMessageAnim.show)
            HideTutorial();
        DisableTutorialsIfLevelIsDone();
    }

    private void HandleOnStep(int step)
    {
        for (int i = 0; i < tutorialInfo.Length; i++)
        {
            // A tutorial shows only if the brick at this depth has not been tapped and either
            // waits for input or is a turn. The first match returns, which skips the protection
            // checks for this step.
            if (tutorialInfo[i].onStep == step && (int)tutorialInfo[i].levelID == GameManager.Instance.currentLevelID)
            {
                Brick brick = SceneLookManager.Instance.GetBrickWithDepth(step);
                if (!brick.InputDown)
                {
                    if (brick.waitForInput || brick.turnBrick != null)
                    {
                        ShowTutorial(tutorialInfo[i]);
                        return;
                    }
                }
            }
        }
        for (int i = 0; i < gameOverProtectionInfo.Length; i++)
        {
            // fromStep shows the warning and toStep hides it. When both are equal, the warning is
            // shown and then hidden 0.1 s later. Only the first matching entry is acted on in each
            // step.
            if (gameOverProtectionInfo[i].fromStep == step && (int)gameOverProtectionInfo[i].levelID == GameManager.Instance.currentLevelID
                && !SceneLookManager.Instance.GetBrickWithDepth(step).InputDown)
            {
                if (gameOverProtectionInfo[i].fromStep == gameOverProtectionInfo[i].toStep)
                    ShowGameOverProtectionMessageAndHide(0.1f);
                else
                    ShowGameOverProtectionMessage();
                return;
            }
            if (gameOverProtectionInfo[i].toStep == step && (int)gameOverProtectionInfo[i].levelID == GameManager.Instance.currentLevelID
                && !SceneLookManager.Instance.GetBrickWithDepth(step).InputDown)
            {
                HideImmediatelyGameOverProtectionMessage();
                return;
            }
        }
    }

    void ShowTutorial(TutorialInfo tutorialInfo)
    {
        // With the debug GUI setting off, both the popup and any slowdown are skipped.
        if (!Settings.Instance.debugEnabledGUI)
            return;
        
        // Cancels any scheduled hide so that it cannot close this new popup.
        CancelInvoke();

        // slowDownToStop passes 0 and slowDown passes 0.1 as the second SlowDown argument. The
        // message action adds no slowdown.
        switch (tutorialInfo.action)
        {
            case TutorialManager.TutorialInfo.Action.slowDownToStop:
                GameTimer.Instance.SlowDown(3, 0);
                break;
            case TutorialManager.TutorialInfo.Action.slowDown:
                GameTimer.Instance.SlowDown(3, 0.1f);
                break;
        }

        enabled = true;
        tutorialMessageTxt.fontSize = 144;
        tutorialMessageTxt.text = Translator.GetValidatedString(tutorialInfo.description);
        tutorialMessageAnim.SetColor(tutorialInfo.popupColor);
        tutorialMessageAnim.ShowWithoutAnim();
    }

    public void HandleInputDown()
    {
        // Only a visible popup is hidden, and hiding it also ends any tutorial slowdown.
        if (tutorialMessageAnim.show)
            HideTutorial();
    }

    void HideTutorial()
    {
        // The slowdown is lifted on every hide, including message-only tutorials that never
        // started one.
        GameTimer.Instance.DisableSlowDown();
        tutorialMessageAnim.Hide();
    }

    void ShowGameOverProtectionMessage()
    {
        if (!Settings.Instance.debugEnabledGUI)
            return;
        
        tutorialMessageTxt.fontSize = 144;
        // The key is translated first and then upper-cased.
        tutorialMessageTxt.text = Translator.GetValidatedString("DontTap").ToUpper();
        tutorialMessageAnim.SetColor(gameOverProtectionMessageColor);
        tutorialMessageAnim.ShowWithoutAnim();
    }

    void HideImmediatelyGameOverProtectionMessage()
    {
        if (!Settings.Instance.debugEnabledGUI)
            return;
        
        tutorialMessageAnim.HideImmediately();
    }

    /// <summary>
    /// Defaults to 0.75 s. HandleOnStep passes 0.1 s for ranges that cover a single step.
    /// </summary>
    public void ShowGameOverProtectionMessageAndHide(float duration = 0.75f)
    {
        ShowGameOverProtectionMessage();
        // Cancelling before scheduling means only the latest hide is pending.
        CancelInvoke();
        Invoke("InvokedGameOverProtectionHide", duration);
    }

    void InvokedGameOverProtectionHide()
    {
        tutorialMessageAnim.Hide();
    }

    void BlinkGameOverProtectionMessage()
    {
        // Restarting by name means repeated reads of GameOverProtection restart the blink instead
        // of stacking coroutines.
        StopCoroutine("BlinkGameOverProtectionMessageCor");
        StartCoroutine("BlinkGameOverProtectionMessageCor");
    }

    IEnumerator BlinkGameOverProtectionMessageCor()
    {
        Transform trans = tutorialMessageAnim.transform;
        Vector3 s0 = Vector3.one;
        // The popup jumps to 1.25x scale and shrinks back to 1x as f rises by 6 per second, which
        // takes about a sixth of a second.
        Vector3 s1 = s0 * 1.25f;
        trans.localScale = s1;
        float f = 0;
        do
        {
            yield return null;
            f += Time.deltaTime * 6f;
            trans.localScale = Vector3.Lerp(s1, s0, f);
        } while (f < 1f);
        trans.localScale = s0;
    }

    public void ShowGameOverCause()
    {
        if (!Settings.Instance.debugEnabledGUI)
            return;
        
        string causeMessage;
        // The none, level_completed, tower_hole and quit causes return without a popup, logging
        // only when the plugin debug flag is on. Most other causes take their text from
        // Translator, while missed_barrier uses a fixed string.
        switch (ExponeaManager.Instance.endLevelParameters.deathCause)
        {
            case ExponeaManager.EndLevelParameters.DeathCause.none:
            case ExponeaManager.EndLevelParameters.DeathCause.level_completed:
            case ExponeaManager.EndLevelParameters.DeathCause.tower_hole:
            case ExponeaManager.EndLevelParameters.DeathCause.quit:
                if (PluginsBinding.Instance.galmelorDebug)
                    Debug.Log("[GalmeLor] ShowGameOverCause: " + ExponeaManager.Instance.endLevelParameters.deathCause);
                return;

            case ExponeaManager.EndLevelParameters.DeathCause.missed_barrier:
                causeMessage = "missed barrier";
                break;
            case ExponeaManager.EndLevelParameters.DeathCause.missed_jump:
                causeMessage = Translator.GetString("missedJump");
                break;
            case ExponeaManager.EndLevelParameters.DeathCause.missed_teleport:
                causeMessage = Translator.GetString("missedTeleport");
                break;
            case ExponeaManager.EndLevelParameters.DeathCause.missed_turn:
                causeMessage = Translator.GetString("missedTurn");
                break;
            case ExponeaManager.EndLevelParameters.DeathCause.unnecessary_tap:
                causeMessage = Translator.GetString("unnecessaryTap");
                break;
            default:
                causeMessage = "Whooops!";
                break;
        }

        // Uses a smaller font than the 144 used by the tutorial and warning popups.
        tutorialMessageTxt.fontSize = 80;
        tutorialMessageTxt.text = causeMessage;
        tutorialMessageAnim.SetColor(gameOverProtectionMessageColor);
        tutorialMessageAnim.ShowWithoutAnim();
        // The popup is closed after 1 s through the same invoked hide that the protection message
        // uses.
        Invoke("InvokedGameOverProtectionHide", 1);
    }

    #endregion
}
