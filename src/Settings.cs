using UnityEngine;

/// <summary>
/// Scene switches for debugging: the autoplayer object and whether effects and their GUI show.
/// </summary>
public class Settings : MonoBehaviour
{
    private static Settings instance = null;
    public static Settings Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(Settings)) as Settings;
            return instance;
        }
    }

    /// <summary>
    /// The AutoplayerObject's GameObject, switched on while the autoplayer plays.
    /// </summary>
    public GameObject autoplayerObject;
    public bool debugEnabledEffects = true;
    public bool debugEnabledGUI = true;
}
