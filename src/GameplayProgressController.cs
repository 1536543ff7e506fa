using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// How far along the level's path the ball is, in percent, shown on the gameplay board.
/// </summary>
public class GameplayProgressController : MonoBehaviour
{
    private static GameplayProgressController instance = null;
    public static GameplayProgressController Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(GameplayProgressController)) as GameplayProgressController;
            return instance;
        }
    }

    public Text progressTxt;
    public float currentProgress;

    /// <summary>
    /// The last brick of a path is 100%; e.g. brick 50 of a 101-brick path is 50%.
    /// </summary>
    public int GetProgressOfBrick(int brickID)
    {
        return (int)(brickID * 100f / (LevelManager.Instance.currentLevelInfo.pathLength - 1));
    }

    public void SetProgressOfBrick(int brickID)
    {
        currentProgress = GetProgressOfBrick(brickID);
        progressTxt.text = (int)currentProgress + "%";
    }
}
