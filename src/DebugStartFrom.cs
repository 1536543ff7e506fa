/*
 * Plays a level's input automatically. It turns GameTimer's input table into press times and, as
 * each time passes, sets AUTO_INPUT and plays the button sound.
 */
using System.Collections;
using UnityEngine;

public class DebugStartFrom : MonoBehaviour
{
    public bool enableAutoplay = true;

    public int startFrom;

    public static bool AUTO_INPUT = false;

    void StartAutoplayCoroutine()
    {
        StartCoroutine(AutoplayCoroutine());
    }

    IEnumerator AutoplayCoroutine()
    {
        float[] times = new float[GameTimer.Instance.currentInputTab.Length];
        for (int i = 0; i < times.Length; i++)
        {
            if (GameTimer.Instance.currentInputTab[i])
            {
                // Each press falls in the middle of its step, e.g. step 4 with a 0.5 s interval
                // gives 2.25 s. Steps without input stay at 0 and are skipped; with a positive
                // interval, even step 0 gets a nonzero time.
                times[i] = i * GameTimer.Instance.currentStepInterval + GameTimer.Instance.currentStepInterval * 0.5f;
            }
        }
        int index = -1;
        bool run = true;
        float startTime = Time.time;
        do
        {
            do
            {
                // Index starts at -1 and is incremented first, so step 0 is checked too.
                index++;
                if (index >= times.Length)
                {
                    run = false;
                    break;
                }
            } while (times[index] == 0);
            if (!run)
            {
                break;
            }
            do
            {
                yield return null;
            } while (Time.time - startTime <= times[index]);
            // This coroutine only sets the flag and never clears it.
            AUTO_INPUT = true;
            SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
            Debug.LogError("AUTO_INPUT times[index]: " + times[index] + ", real time: " + (Time.time - startTime));
        } while (run);
        yield return null;
    }
}
