/*
 * Shows a once-per-second countdown in a Text label and raises OnEndOfCountdown when it runs out,
 * as long as the player stays on the board it was started for. StartCountdown restarts the
 * coroutine. The coroutine abandons the count silently, without the callback, as soon as
 * BoardManager reports a different current board.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CountdownTimer : MonoBehaviour
{

    public bool editorDebug;
    public GameObject timerGameobject;
    public Text timerTxt;
    public System.Action OnEndOfCountdown;
    private BoardManager.Board myBoard;

    public void StartCountdown(int sec, BoardManager.Board validOnBoard)
    {
        myBoard = validOnBoard;
        // Stopping by name first keeps two countdowns from writing to the same label when
        // StartCountdown is called again.
        StopCoroutine("TimeToVideoAdsCointer");
        StartCoroutine("TimeToVideoAdsCointer", sec);

    }

    private IEnumerator TimeToVideoAdsCointer(int sec)
    {
        if (editorDebug)
        {
            Debug.LogError(this.name + " TimeToVideoAdsCointer ::: sec = " + sec + ", myBoard = " + myBoard);
        }

        while (true)
        {
            // The label shows the value before the decrement, so starting at 3 displays 3, 2 and
            // 1. The callback fires right after 1 is shown, without a further wait.
            timerTxt.text = GetTimeString(sec--);

            if (sec <= 0)
            {
                if (OnEndOfCountdown != null)
                {
                    OnEndOfCountdown();
                }

                yield break;
            }
            yield return new WaitForSecondsRealtime(1);

            if (BoardManager.Instance.currentBoard != myBoard)
            {
                // Boilerplate jestli jsme mimo board.
                if (editorDebug)
                {
                    Debug.LogError(this.name + " TimeToVideoAdsCointer ::: END_COR ::: BoardManager.Instance.currentBoard = " + BoardManager.Instance.currentBoard);
                }
                yield break;
            }
        }
    }

    private void OnEnable()
    {
        if (editorDebug)
        {
            Debug.LogError(this.name + " OnEnable");
        }
    }

    private void OnDisable()
    {
        if (editorDebug)
        {
            Debug.LogError(this.name + " OnDisable");
        }
    }


    private string GetTimeString(int sec)
    {
        int seconds = sec;
        int min  = sec / 60;
        int hours  = sec / 3600;

        min -= hours * 60;
        // Example: 3725 gives hours 1, min 62-60=2, seconds 5, shown as "01:02:05".
        seconds -= min * 60 + hours * 3600;

        // Hours are shown only when nonzero, so 125 seconds gives "02:05".
        if (hours > 0)
        {
            return hours.ToString("00") + ":" + min.ToString("00") + ":" + seconds.ToString("00");
        }

        return min.ToString("00") + ":" + seconds.ToString("00");
    }
}
