using UnityEngine;

/// <summary>
/// Which store build this is; the chinese Android build swaps some offers for diamond ones.
/// </summary>
public class BuildTypeManager : MonoBehaviour
{
    private static BuildTypeManager instance = null;
    public static BuildTypeManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(BuildTypeManager)) as BuildTypeManager;
            return instance;
        }
    }

    public enum BuildTypePlatform
    {
        googlePlay,
        chineseAndroid
    }

    public BuildTypePlatform buildTypePlatform = BuildTypePlatform.googlePlay;
}
