using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The music's clock: while a run plays, GameTime grows with scaled time and each step of
/// currentStepInterval (from the level's BPM) raises OnStep with the depth of the brick the ball
/// reaches, from startStep on. Also the day and the date, from the time server.
/// </summary>
public class GameTimer : MonoBehaviour
{
    private static GameTimer instance = null;
    public static GameTimer Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(GameTimer)) as GameTimer;
            return instance;
        }
    }

    public event Action<int> OnStep;
    public event Action OnExpectInput;
    public event Action<DateTime> OnTimeFromServerRecieved;

    public float GameTime;
    public float currentStepInterval = 0.5f;
    public bool[] currentInputTab = new bool[0];
    /// <summary>
    /// Depth of the brick the run starts from: 0, or the brick of a continue.
    /// </summary>
    public int startStep;
    public bool timeRecievedFromServer;

    private bool running;
    private Coroutine slowDown;
    private int currentStep;
    private DateTime serverTimeUTC;
    private float serverTimeRealtime;
    private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    void Start()
    {
        serverTimeUTC = TimeSource.UtcNow;
        serverTimeRealtime = Time.realtimeSinceStartup;
        timeRecievedFromServer = true;
        if (OnTimeFromServerRecieved != null)
            OnTimeFromServerRecieved(serverTimeUTC);
    }

    /// <summary>
    /// A loaded level's clock starts from zero, so what counts from GameTime at the run's start
    /// (the autoplayer) does not carry the last run's time.
    /// </summary>
    public void SetLevel(LevelInfo levelInfo, bool[] inputTab)
    {
        currentStepInterval = 60f / levelInfo.BPM;
        currentInputTab = inputTab;
        GameTime = 0f;
    }

    /// <summary>
    /// Starts counting from startStep; the first brick's step is raised at once.
    /// </summary>
    public void StartTimer()
    {
        GameTime = 0f;
        currentStep = startStep;
        running = true;
        RaiseStep(currentStep);
    }

    public void StopTimer()
    {
        running = false;
        DisableSlowDown();
    }

    void Update()
    {
        if (!running)
            return;

        GameTime += Time.deltaTime;
        while (running && startStep + (int)(GameTime / currentStepInterval) > currentStep)
        {
            currentStep++;
            RaiseStep(currentStep);
        }
    }

    /// <summary>
    /// How far the ball is between the brick of the current step and the next, 0 to 1.
    /// </summary>
    public float StepFraction
    {
        get { return Mathf.Clamp01(GameTime / currentStepInterval - (currentStep - startStep)); }
    }

    private void RaiseStep(int step)
    {
        if (OnStep != null)
            OnStep(step);
        if (running && step < currentInputTab.Length && currentInputTab[step] && OnExpectInput != null)
            OnExpectInput();
    }

    /// <summary>
    /// Eases the game's time scale to targetScale over duration seconds of real time.
    /// </summary>
    public void SlowDown(float duration, float targetScale)
    {
        if (slowDown != null)
            StopCoroutine(slowDown);
        slowDown = StartCoroutine(SlowDownCor(duration, targetScale));
    }

    IEnumerator SlowDownCor(float duration, float targetScale)
    {
        float startScale = Time.timeScale;
        float startTime = Time.realtimeSinceStartup;
        do
        {
            yield return null;
            Time.timeScale = Mathf.Lerp(startScale, targetScale, (Time.realtimeSinceStartup - startTime) / duration);
        }
        while (Time.realtimeSinceStartup - startTime < duration);
    }

    public void DisableSlowDown()
    {
        if (slowDown != null)
            StopCoroutine(slowDown);
        slowDown = null;
        if (!GameManager.Instance.paused)
            Time.timeScale = 1f;
    }

    public int GetNowDays()
    {
        return (int)(GetServerDateTimeUTC() - epoch).TotalDays;
    }

    /// <summary>
    /// The server's time when it came, moved on by the real time since; this device's clock until
    /// then.
    /// </summary>
    public DateTime GetServerDateTimeUTC()
    {
        if (!timeRecievedFromServer)
            return DateTime.UtcNow;
        return serverTimeUTC.AddSeconds(Time.realtimeSinceStartup - serverTimeRealtime);
    }

    public DateTime GetServerDateTimeLocal()
    {
        return GetServerDateTimeUTC().ToLocalTime();
    }
}
