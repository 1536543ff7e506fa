/*
 * Keeps the camera behind the ball while a run plays, distance units back along its forward axis
 * from the ball's fixed object. HandleBrickReached starts a new turn when the current
 * CameraRotationControler has data for the reached brick; LateUpdate then eases rotation and
 * distance toward that keyframe over its rotation time, measured in GameTimer's game time.
 */
using UnityEngine;

/// <summary>
/// The game camera: follows the ball from its offset at start and, in a level with a
/// CameraRotationControler, turns to the keyframe ahead over the time the ball takes to reach it.
/// </summary>
public class CameraMove : MonoBehaviour
{
    private static CameraMove instance = null;
    public static CameraMove Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(CameraMove)) as CameraMove;
            return instance;
        }
    }

    public Transform cameraTrans;
    public Camera gameCamera;
    public float followSpeed = 5f;
    public float distance = 42.5f;

    private Quaternion fromRotation;
    private Quaternion toRotation;
    private float fromDistance;
    private float toDistance;
    private float rotationStartTime;
    /// <summary>
    /// Infinite until the first keyframe, so the blend fraction stays 0 and the camera keeps its
    /// starting rotation and distance.
    /// </summary>
    private float rotationTime = float.PositiveInfinity;

    void Start()
    {
        fromRotation = toRotation = cameraTrans.rotation;
        fromDistance = toDistance = distance;
    }

    public void HandleBrickReached(Brick brick)
    {
        CameraRotationControler keyframes = CameraRotationControler.CurrentInstance;
        if (keyframes == null || !keyframes.NeedToUpdateRotationData(brick))
            return;

        fromRotation = cameraTrans.rotation;
        fromDistance = distance;
        toRotation = keyframes.GetTargetRotation(brick);
        toDistance = keyframes.GetTargetDistance(brick);
        rotationTime = keyframes.GetRotationTime(brick);
        rotationStartTime = GameTimer.Instance.GameTime;
    }

    void LateUpdate()
    {
        if (PlayerMovingTowards.Instance == null || !GameManager.Instance.playing)
            return;

        // For example, with rotationTime 2 and 1 second of game time gone, f is 0.5: halfway
        // between both rotations and distances.
        float f = Mathf.Clamp01((GameTimer.Instance.GameTime - rotationStartTime) / rotationTime);
        cameraTrans.rotation = Quaternion.Slerp(fromRotation, toRotation, f);
        distance = Mathf.Lerp(fromDistance, toDistance, f);
        Vector3 target = PlayerMovingTowards.Instance.fixedObjectTrans.position - cameraTrans.forward * distance;
        // Moves only part of the way each frame, so the camera trails the ball instead of snapping
        // to it.
        cameraTrans.position = Vector3.Lerp(cameraTrans.position, target, Time.deltaTime * followSpeed);
    }
}
