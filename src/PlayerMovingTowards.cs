using UnityEngine;

/// <summary>
/// The ball: on each step of GameTimer it moves on to the next brick. While it leaves a brick that
/// wants a tap (a turn or a jump), a tap (the screen, or the autoplayer's AUTO_INPUT) passes it; a
/// missed tap or one that no brick wants ends the game, unless TutorialManager's game-over
/// protection holds. The last brick wins the level.
/// </summary>
public class PlayerMovingTowards : MonoBehaviour
{
    private static PlayerMovingTowards instance = null;
    public static PlayerMovingTowards Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(PlayerMovingTowards)) as PlayerMovingTowards;
            return instance;
        }
    }

    [HideInInspector]
    public Transform trans;
    /// <summary>
    /// The ball itself, which the camera follows; trans carries it along the path.
    /// </summary>
    public Transform fixedObjectTrans;
    public Renderer ballRenderer;
    public Brick currentPlayerBrick;
    public float jumpHeight = 0.5f;

    public PathMarker hiscoreMarker;
    public HiscoreParticle hiscoreParticle;
    public PathCheckpointMarker[] checkpointMarkers;

    private bool playing;
    private int hiscoreBrick;

    void Awake()
    {
        trans = transform;
    }

    public void SetRenderer(bool enabled)
    {
        ballRenderer.enabled = enabled;
    }

    public void PlaceOnBrick(Brick brick)
    {
        currentPlayerBrick = brick;
        trans.position = brick.pos0;
        trans.rotation = brick.trans.rotation;
    }

    /// <summary>
    /// Starts a run from the brick the level was loaded from. The markers show the best brick
    /// reached before and the checkpoints ahead.
    /// </summary>
    public void StartRun()
    {
        PlaceOnBrick(SceneLookManager.Instance.GetFirstBrick());
        GameplayProgressController.Instance.SetProgressOfBrick(currentPlayerBrick.arrayDepth);
        CameraMove.Instance.HandleBrickReached(currentPlayerBrick);
        AutoplayerObject.AUTO_INPUT = false;
        DebugStartFrom.AUTO_INPUT = false;
        GameTimer.Instance.OnStep += HandleOnStep;
        playing = true;

        hiscoreBrick = GameDataManager.Instance.GetIntPerLevelPrefs(GameDataManager.PrefsType.bestBrickIndex, GameDataManager.Instance.GetLevelPrefsSuffix(GameManager.Instance.currentLevelID, GameManager.Instance.darkModeEnabled));
        if (hiscoreBrick > currentPlayerBrick.arrayDepth && hiscoreBrick < SceneLookManager.Instance.GetLastBrick().arrayDepth)
        {
            Brick best = SceneLookManager.Instance.GetBrickWithDepth(hiscoreBrick);
            hiscoreMarker.Show(best, GameplayProgressController.Instance.GetProgressOfBrick(hiscoreBrick) + "%");
            hiscoreParticle.ShowOnBrick(best);
        }
        else
            hiscoreBrick = -1;

        int[] checkpoints = { LevelManager.Instance.currentLevelInfo.checkpoint1BrickID, LevelManager.Instance.currentLevelInfo.checkpoint2BrickID };
        for (int i = 0; i < checkpointMarkers.Length && i < checkpoints.Length; i++)
        {
            if (checkpoints[i] > currentPlayerBrick.arrayDepth)
                checkpointMarkers[i].Show(SceneLookManager.Instance.GetBrickWithDepth(checkpoints[i]));
            else
                checkpointMarkers[i].Hide();
        }
    }

    public void StopRun()
    {
        playing = false;
        GameTimer.Instance.OnStep -= HandleOnStep;
    }

    void HandleOnStep(int step)
    {
        if (step == currentPlayerBrick.arrayDepth)
            return;

        // The brick the ball leaves must have had its tap.
        Brick leftBrick = currentPlayerBrick;
        if (leftBrick.NeedsInput && !leftBrick.InputDown)
        {
            // A miss ends the first-input protection, but not on the brick a continue starts from.
            if (leftBrick != SceneLookManager.Instance.GetFirstBrick())
                TutorialManager.Instance.gameOverProtectionToFirstInput = false;
            if (!TutorialManager.Instance.GameOverProtection)
            {
                GameManager.Instance.GameOver(leftBrick.turnBrick != null ? ExponeaManager.EndLevelParameters.DeathCause.missed_turn : ExponeaManager.EndLevelParameters.DeathCause.missed_jump);
                return;
            }
            GameManager.Instance.perfectRun = false;
        }

        currentPlayerBrick = SceneLookManager.Instance.GetBrickWithDepth(step);
        GameplayProgressController.Instance.SetProgressOfBrick(step);
        CameraMove.Instance.HandleBrickReached(currentPlayerBrick);

        if (step == LevelManager.Instance.currentLevelInfo.checkpoint1BrickID || step == LevelManager.Instance.currentLevelInfo.checkpoint2BrickID)
        {
            GameManager.Instance.runCrowns++;
            checkpointMarkers[step == LevelManager.Instance.currentLevelInfo.checkpoint1BrickID ? 0 : 1].HighlightCheckpoint();
        }

        if (step == hiscoreBrick)
        {
            hiscoreParticle.Play();
            hiscoreMarker.HideWithAnim();
        }

        if (currentPlayerBrick == SceneLookManager.Instance.GetLastBrick())
            GameManager.Instance.LevelWin();
    }

    void Update()
    {
        if (!playing)
            return;

        Brick next = currentPlayerBrick.GetTargetNextBrick();
        float f = GameTimer.Instance.StepFraction;
        Vector3 position = Vector3.Lerp(currentPlayerBrick.pos0, next.pos0, f);
        position.y += Mathf.Sin(f * Mathf.PI) * jumpHeight;
        trans.position = position;

        bool tap = Input.GetMouseButtonDown(0) || AutoplayerObject.AUTO_INPUT || DebugStartFrom.AUTO_INPUT;
        AutoplayerObject.AUTO_INPUT = false;
        DebugStartFrom.AUTO_INPUT = false;
        if (tap && !GameManager.Instance.paused)
            HandleInputDown();
    }

    private void HandleInputDown()
    {
        Brick brick = currentPlayerBrick;
        if (brick.NeedsInput && !brick.InputDown)
        {
            brick.InputDown = true;
            TutorialManager.Instance.gameOverProtectionToFirstInput = false;
            TutorialManager.Instance.HandleInputDown();
            JumpFx.Instance.Show(fixedObjectTrans, brick.trans);
            GameManager.Instance.AddCombo();
            return;
        }

        if (!TutorialManager.Instance.GameOverProtection)
            GameManager.Instance.GameOver(ExponeaManager.EndLevelParameters.DeathCause.unnecessary_tap);
    }
}
