/*
 * Configures the pause board when it opens and runs the countdown back to play. When the pause
 * board is shown, the menu and restart buttons are hidden while level 2 is below 100 percent
 * progress. StartCountdown hides the pause board without its dimmers and shows the text animation
 * with the ready message and the starting number. It then steps down once per real-time second,
 * shows the go message after the last step, hides the text and unpauses the game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PauseBoardController : MonoBehaviour 
{
    #region Members

    public GuiRectAnim myTxtAnim;
    public Text myTxt0;
    public Text myTxt1;
    public GameObject buttonMenu;
    public GameObject buttonRestart;
    [HideInInspector]
    public bool countdownIsRunning;

    private int countFrom = 3;
    private float intervalTme = 1;
    private string countdownMessageKey = "GetReady";
    private string finalMessageKey = "Go";

    #endregion

    #region Methods

    private void Start()
    {
        BoardManager.Instance.OnBoardShow += HandleOnBoardShow;
    }

    private void HandleOnBoardShow(BoardManager.Board board)
    {
        if (board == BoardManager.Board.pause)
            HandleShow();
    }

    private void HandleShow()
    {
        // Both branches set the buttons explicitly, because the same board is reused across levels
        // and must not keep the previous state.
        if (GameManager.Instance.currentLevelID == 2 && GameDataManager.Instance.GetLevelProgress(2, false) < 100)
        {
            buttonMenu.SetActive(false);
            buttonRestart.SetActive(false);
        } else
        {
            buttonMenu.SetActive(true);
            buttonRestart.SetActive(true);
        }
    }

    public void StartCountdown()
    {
        // Restarting by name prevents two countdowns from running at once.
        StopCoroutine("CountDown");
        StartCoroutine("CountDown");
    }

    IEnumerator CountDown()
    {
        countdownIsRunning = true;
        BoardManager.Instance.boards[(int)BoardManager.Board.pause].HideWithoutDimmers();
        myTxtAnim.Show();
        myTxt0.text = Translator.GetValidatedString(countdownMessageKey);
        myTxt1.text = countFrom.ToString();
        for (int i = countFrom; i > 0; i--)
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so the countdown advances while the
            // game is still paused.
            yield return new WaitForSecondsRealtime(intervalTme);
            // With countFrom 3, the display shows 3, then 2, then 1, then the go message, for a
            // total of 3 s before unpausing.
            if (i == 1)
            {
                myTxt0.text = string.Empty;
                myTxt1.text = Translator.GetValidatedString(finalMessageKey);
            } else
            {
                myTxt0.text = Translator.GetValidatedString(countdownMessageKey);
                myTxt1.text = (i - 1).ToString();
            }
        }
        myTxtAnim.Hide();
        GameManager.Instance.SetPause(false);
        countdownIsRunning = false;
    }

    #endregion
}
