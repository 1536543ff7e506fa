/*
 * Describes one playable level as a serializable bundle of settings: its names, scene, tempo,
 * audio and input files, fog and camera distances, path and checkpoint brick indices, offered
 * purchase products and tutorial clips. Two computed properties derive values from these fields: a
 * prefs-key suffix from the level id and a display name that falls back to the raw name.
 */
using UnityEngine;
using System;

/// <summary>
/// Lets Unity serialize the public fields, for example in the inspector, so levels can be
/// configured as data.
/// </summary>
[Serializable]
public class LevelInfo {
    public string levelName;
    public LevelManager.LevelID levelID;
    public string sceneName;
    public float BPM;
    public string levelPreviewSoundName = string.Empty;
    public string streamingMP3FileName = string.Empty;
    public string inputFileName = string.Empty;
    public int strokeIndex;
    public float perfectMarkerYOffset;
    public float fogDistanceStart;
    public float fogDistanceEnd;
    public float cameraClippingPlaneFar = 800.0f;
    public Shader brickShader;
    public int maxCombo;
    public int pathLength;
    public int showBricksAheadCounter;
    public int checkpointBrickID;
    public int checkpoint1BrickID;
    public int checkpoint2BrickID;
    public int checkpoint1BrickProgress;
    public int checkpoint2BrickProgress;
    public float strokeLightSpeed = 1.0f;
    public bool tryTo50Percent = false;
    public PluginsBinding.ProductName[] IAP;
    [EnumFlags]
    public VideoTutorialController.TutorialClip tutorialClips;
    /// <summary>
    /// Per-level prefs keys end with the level id, e.g. "progress4".
    /// </summary>
    public string prefsSuffix { get { return ((int)levelID).ToString(); } }
    /// <summary>
    /// Computed on every read rather than cached, so it follows the translator's current result.
    /// </summary>
    public string levelNameTranslated
    {
        get
        {
            string levelnameTranslated = Translator.GetValidatedString(levelName);
            // When the translator returns null or an empty string, the raw levelName is returned
            // unchanged, so the property yields empty text only when levelName itself is null or
            // empty.
            if (string.IsNullOrEmpty(levelnameTranslated))
            {
                levelnameTranslated = levelName;
            }
            return levelnameTranslated;
        }
    }
}
