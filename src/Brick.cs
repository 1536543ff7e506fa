using UnityEngine;

/// <summary>
/// One brick of the path, at arrayDepth steps from its start. The ball lands on pos0 (its top);
/// a turn brick (turnBrick set) or a jump brick (waitForInput) wants a tap while the ball leaves it.
/// </summary>
public class Brick : MonoBehaviour
{
    public enum BrickType
    {
        OneStep
    }

    public enum BrickAnimType
    {
        nothing
    }

    public int arrayDepth;
    [HideInInspector]
    public Transform trans;
    public Vector3 pos0;
    public Vector3 posCenter;
    public bool planeX;
    public bool planeY = true;
    public bool planeZ;
    public Transform turnBrick;
    public bool waitForInput;
    /// <summary>
    /// Set once the brick's tap came.
    /// </summary>
    public bool InputDown;
    public BrickType myBehaviourType = BrickType.OneStep;
    public BrickAnimType animShowType = BrickAnimType.nothing;
    public event System.Action OnShowBrickAnimCompleted;
    [HideInInspector]
    public Brick nextBrick;

    public void Build(int depth, Vector3 position, Vector3 direction, bool turn, bool jump)
    {
        trans = transform;
        arrayDepth = depth;
        trans.position = position;
        trans.rotation = Quaternion.LookRotation(direction);
        pos0 = position;
        posCenter = position - trans.up * 0.5f;
        turnBrick = turn ? trans : null;
        waitForInput = jump;
    }

    public bool NeedsInput
    {
        get { return waitForInput || turnBrick != null; }
    }

    public Brick GetTargetNextBrick()
    {
        return nextBrick != null ? nextBrick : this;
    }
}
