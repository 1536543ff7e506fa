/*
 * Keeps the brick list passed to SetBricks and finds a brick by depth as an offset from the first
 * brick's arrayDepth, clamped into the list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finds the loaded level's bricks by depth; the first brick is where the current run starts.
/// </summary>
public class SceneLookManager : MonoBehaviour
{
    private static SceneLookManager instance = null;
    public static SceneLookManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(SceneLookManager)) as SceneLookManager;
            return instance;
        }
    }

    private List<Brick> bricks = new List<Brick>();

    public void SetBricks(List<Brick> levelBricks)
    {
        bricks = levelBricks;
    }

    public Brick GetFirstBrick()
    {
        return bricks[0];
    }

    public Brick GetBrickWithDepth(int depth)
    {
        // Depth is taken relative to the first brick: with it at depth 20 and 10 bricks, depth 25
        // gives index 5 and depth 40 clamps to 9.
        int index = Mathf.Clamp(depth - bricks[0].arrayDepth, 0, bricks.Count - 1);
        return bricks[index];
    }

    public Brick GetLastBrick()
    {
        return bricks[bricks.Count - 1];
    }
}
