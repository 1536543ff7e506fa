/*
 * Holds the colour the GUI uses for highlighted text, reached through an instance found in the
 * scene on first use.
 */
using UnityEngine;

/// <summary>
/// Colours shared by the GUI.
/// </summary>
public class GameColorManager : MonoBehaviour
{
    private static GameColorManager instance = null;
    public static GameColorManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(GameColorManager)) as GameColorManager;
            return instance;
        }
    }

    public Color highlightTextGUIColor = new Color(1f, 0.8f, 0f);
}
