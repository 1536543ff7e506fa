/*
 * Holds per-depth camera settings for a level, indexed by a brick's arrayDepth: a flag saying
 * whether that depth starts a new rotation, its Euler angles and its camera distance. Lookups for
 * a brick scan forward from the depth after it to the first flagged entry. They return that
 * entry's rotation or distance, or the time until it is reached. With no flagged entry ahead, they
 * fall back to identity, 42.5 or infinity. The last instance to run Awake is published through
 * CurrentInstance and cleared on destroy.
 */
using UnityEngine;

public class CameraRotationControler : MonoBehaviour
{
    public static CameraRotationControler CurrentInstance;
    private Vector3 eulerRotationDefault = new Vector3(39.5f, -48.2f, 0);
    public bool[] interpolateRotation;
    public Vector3[] eulerRotations;
    public float[] cameraDistance;
    private EditorCamera editorCamera;

    public void InitializeInEditor()
    {
        if (interpolateRotation == null || interpolateRotation.Length == 0)
        {
            // The arrays get one slot per Brick found in the scene, and only the first two slots
            // are filled, with the default angles and a distance of 42.5.
            interpolateRotation = new bool[FindObjectsOfType<Brick>().Length];
            eulerRotations = new Vector3[interpolateRotation.Length];
            cameraDistance = new float[interpolateRotation.Length];
            for (int i = 0; i < 2; i++)
            {
                interpolateRotation[i] = true;
                eulerRotations[i] = eulerRotationDefault;
                cameraDistance[i] = 42.5f;
            }
        }
        else
        {
            Debug.LogError("[GalmeLor] Clear level data first (red button)");
        }
    }

    public void Fix()
    {
        // Only a missing distance array is rebuilt, sized to eulerRotations, with 42.5 for flagged
        // depths; unflagged depths stay at 0.
        if (cameraDistance == null || cameraDistance.Length == 0)
        {
            cameraDistance = new float[eulerRotations.Length];
            for (int i = 0; i < cameraDistance.Length; i++)
            {
                if (interpolateRotation[i])
                {
                    cameraDistance[i] = 42.5f;
                }
            }
            Debug.LogError("FIXED! cameraDistance.Length = " + cameraDistance.Length);
        }
    }

    private Vector3 GetEulerRotation(int i)
    {
        return eulerRotations[i];
    }

    public EditorCamera EditorCamera
    {
        get
        {
            if (editorCamera == null)
            {
                editorCamera = FindObjectOfType<EditorCamera>();
            }
            return editorCamera;
        }
    }

    public void ClearLevelRotationInfo()
    {
        interpolateRotation = null;
        eulerRotations = null;
        interpolateRotation = null;
        cameraDistance = null;
    }

    private Vector3 currentPositionOfTargetRotation;
    private float startDistance;

    /// <summary>
    /// Returns 1 minus the share of startDistance still left between the player and
    /// currentPositionOfTargetRotation, e.g. 10 left of 40 gives 0.75. A zero startDistance returns
    /// 1 instead of dividing by zero.
    /// </summary>
    public float GetRotationFactor(Vector3 pos)
    {
        if (startDistance == 0)
        {
            Debug.LogError("GetRotationFactor: 1f");
            return 1;
        }
        return 1 - Vector3.Distance(PlayerMovingTowards.Instance.trans.position, currentPositionOfTargetRotation) / startDistance;
    }

    /// <summary>
    /// Same ratio as GetRotationFactor, but measured from the editor camera instead of the player.
    /// </summary>
    public float GetRotationFactorInEditor(Vector3 pos)
    {
        if (startDistance == 0)
        {
            return 1;
        }
        return 1 - Vector3.Distance(EditorCamera.transform.position, currentPositionOfTargetRotation) / startDistance;
    }

    /// <summary>
    /// Depth 0 always needs rotation data, and depths beyond the flag array never do.
    /// </summary>
    public bool NeedToUpdateRotationData(Brick brick)
    {
        if (brick.arrayDepth == 0)
        {
            return true;
        }
        if (interpolateRotation.Length <= brick.arrayDepth)
        {
            return false;
        }
        return interpolateRotation[brick.arrayDepth];
    }

    /// <summary>
    /// Example: at depth 3 with the next flagged depth at 5, this returns 2 times
    /// currentStepInterval.
    /// </summary>
    public float GetRotationTime(Brick brick)
    {
        if (brick.arrayDepth < eulerRotations.Length - 1)
        {
            for (int i = brick.arrayDepth + 1; i < eulerRotations.Length; i++)
            {
                if (interpolateRotation[i])
                {
                    return ((i - brick.arrayDepth) * GameTimer.Instance.currentStepInterval);
                }
            }
        }
        return float.PositiveInfinity;
    }

    public Quaternion GetTargetRotation(Brick brick)
    {
        // A depth equal to the array length passes this check and falls through to the identity
        // default below.
        if (interpolateRotation == null || interpolateRotation.Length == 0 || brick.arrayDepth > interpolateRotation.Length)
        {
            return Quaternion.identity;
        }
        else if (brick.arrayDepth < eulerRotations.Length - 1)
        {
            for (int i = brick.arrayDepth + 1; i < eulerRotations.Length; i++)
            {
                if (interpolateRotation[i])
                {
                    return Quaternion.Euler(GetEulerRotation(i));
                }
            }
        }
        return Quaternion.identity;
    }

    public float GetTargetDistance(Brick brick)
    {
        if (interpolateRotation == null || interpolateRotation.Length == 0 || brick.arrayDepth > interpolateRotation.Length)
        {
            return 42.5f;
        }
        else if (brick.arrayDepth < cameraDistance.Length - 1)
        {
            for (int i = brick.arrayDepth + 1; i < cameraDistance.Length; i++)
            {
                if (interpolateRotation[i])
                {
                    return cameraDistance[i];
                }
            }
        }
        return 42.5f;
    }

    private void Awake()
    {
        CurrentInstance = this;
    }

    void OnDestroy()
    {
        CurrentInstance = null;
    }
}
