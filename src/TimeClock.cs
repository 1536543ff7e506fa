/*
 * Animates a clock face as a timer that sweeps one full turn over a given duration. StartCountDown
 * and StartCountUp stop any earlier run of the same coroutine and start a loop that advances every
 * fixedDeltaTime seconds of real time. Each step turns the face by 360 divided by the step count,
 * moving it between two z-mirrored local positions once the turn passes 180 degrees. At the end
 * the loop resets the rotation and calls OnCountdownOver unless canceled. Start must run first,
 * because it captures both positions.
 */
using UnityEngine;
using System.Collections;

public class TimeClock : MonoBehaviour {
    public System.Action OnCountdownOver;
    public System.Action OnCountdownCancel;

    public Transform clockFace;
    
    /// <summary>
    /// Face position for the first half of a turn; pos_180_360 is the same position with z negated,
    /// used for the second half.
    /// </summary>
    private Vector3 pos_0_180;
    private Vector3 pos_180_360;

    private float time;
    private bool canceled = false;
    public bool pause = false;
    public bool running = false;

    void Start () {
        pos_0_180 = clockFace.localPosition;
        pos_180_360 = pos_0_180;
        pos_180_360.z = -pos_180_360.z;
    }

    public void StartCountDown(float _time) {
        running = true;
        canceled = false;
        pause = false;
        time = _time;
        // Stopping by name only affects a coroutine started by name, as the next line does.
        // Calling this again therefore replaces a running countdown instead of adding a second
        // loop.
        StopCoroutine("CountDownCor");
        StartCoroutine("CountDownCor");
    }

    public void StartCountUp(float _time) {
        running = true;
        canceled = false;
        pause = false;
        time = _time;
        StopCoroutine("CountUpCor");
        StartCoroutine("CountUpCor");
    }

    /// <summary>
    /// The callback fires at once. The coroutine sees the flag at its next loop check, exits, and
    /// skips OnCountdownOver.
    /// </summary>
    public void CancelCountdown() {
        canceled = true;
        if(OnCountdownCancel!=null) {
            OnCountdownCancel();
        }
        running = false;
    }

    public void Init() {
        clockFace.localRotation = Quaternion.identity;
        clockFace.localPosition = pos_0_180;
        canceled = false;
        pause = false;
        running = false;
    }

    // 0 ... 100%
    // 0.0f ... 1.0f 100%
    public void ShowPercentage(int percentage_0_100) {
        // Example: 25 becomes 0.25.
        ShowPercentage(percentage_0_100 * 0.01f);
    }
    
    public void ShowPercentage(float percentage_0_1) {
        Vector3 cloclRotationEulerAngles = Vector3.zero;
        // The angle runs from -360 at 0 to 0 at 1. For example, 0.25 gives -270, which is below
        // -180, so the face takes the second-half position; 0.75 gives -90 and the first-half one.
        cloclRotationEulerAngles.z = -360f + percentage_0_1*360f;
        if(cloclRotationEulerAngles.z < -180) {
            clockFace.localPosition = pos_180_360;
        }
        else {
            clockFace.localPosition = pos_0_180;
        }
        if(cloclRotationEulerAngles.z < -360) {
            cloclRotationEulerAngles.z = 0;
        }
        clockFace.localRotation = Quaternion.Euler(cloclRotationEulerAngles);
    }

    private IEnumerator CountDownCor() {
        float updateTime = Time.fixedDeltaTime;
        // Example: 3 s with a fixedDeltaTime of 0.02 gives 150 steps of 2.4 degrees each.
        float timeStepCounter = time / updateTime;
        float angleStep = 360.0f / (timeStepCounter);

        float timeCounter = 0.0f;

        Vector3 cloclRotationEulerAngles = Vector3.zero;
        bool translateClockFace = true;

        canceled = false;
        pause = false;

        clockFace.localPosition = pos_0_180;
        do {
            timeCounter += updateTime;

            cloclRotationEulerAngles.z -= angleStep;

            if(translateClockFace && cloclRotationEulerAngles.z < -180.0f) {
                translateClockFace = false;
                clockFace.localPosition = pos_180_360;
            }
            if(cloclRotationEulerAngles.z < -360.0f) {
                cloclRotationEulerAngles.z = 0;
            }
            clockFace.localRotation = Quaternion.Euler(cloclRotationEulerAngles);

            // Waits in real time, so the countdown keeps running when Time.timeScale is 0; only
            // the pause flag holds it.
            yield return WaitForRealSeconds(updateTime);

            while(pause && !canceled) {
                yield return WaitForRealSeconds(updateTime);
            }
        }while(timeCounter < time && !canceled);

        // The face returns to zero rotation whether the run finished or was canceled.
        cloclRotationEulerAngles.z = 0;
        clockFace.localRotation = Quaternion.Euler(cloclRotationEulerAngles);

        running = false;
        if(!canceled && OnCountdownOver!=null) {
            OnCountdownOver();
        }
    }

    private IEnumerator CountUpCor() {
        float updateTime = Time.fixedDeltaTime;
        float timeStepCounter = time / updateTime;
        float angleStep = 360.0f / (timeStepCounter);

        float timeCounter = 0.0f;

        Vector3 cloclRotationEulerAngles = Vector3.zero;

        clockFace.localPosition = pos_180_360;

        bool translateClockFace = true;
        do {
            timeCounter += updateTime;

            cloclRotationEulerAngles.z += angleStep;


            // Mirror of the countdown: it starts on the second-half position and moves to the
            // first-half one after passing +180.
            if(translateClockFace && cloclRotationEulerAngles.z > 180.0f) {
                translateClockFace = false;
                clockFace.localPosition = pos_0_180;
            }
            if(cloclRotationEulerAngles.z > 360) {
                cloclRotationEulerAngles.z = 0;
            }

            clockFace.localRotation = Quaternion.Euler(cloclRotationEulerAngles);

            yield return WaitForRealSeconds(updateTime);

            // Unlike the countdown, this loop stalls while the time scale is zero, not on the
            // pause flag.
            while(Time.timeScale == 0.0f) {
                yield return WaitForRealSeconds(updateTime);
            }
        }while(timeCounter < time && !canceled);

        cloclRotationEulerAngles.z = 0;
        clockFace.localRotation = Quaternion.Euler(cloclRotationEulerAngles);

        running = false;
        if(!canceled && OnCountdownOver!=null) {
            OnCountdownOver();
        }
    }

    public Coroutine WaitForRealSeconds(float seconds)
    {
        return StartCoroutine(WaitForRealSecondsIEnumerator(seconds));
    }
    private static IEnumerator WaitForRealSecondsIEnumerator(float seconds)
    {
        // Each wait lasts at least the requested seconds and ends on a frame boundary, so a full
        // run takes slightly longer in real time than the time requested.
        float endRealTime = Time.realtimeSinceStartup + seconds;
        while (endRealTime > Time.realtimeSinceStartup)
            yield return 1;
    }
}
