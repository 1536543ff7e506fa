/*
 * A serializable set of colors for a level's elements, backgrounds, GUI and lighting. Most fields
 * default to white, black or yellow. The last five have no initializer, so they default to fully
 * transparent black.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelColorInfo
{
    public Color defaultColor = Color.white;
    public Color enabledColor = Color.white; 
    public Color disabledColor = Color.white;
    public Color levelSceneElementMainColor = Color.white;

    /// <summary>
    /// Five background colors, all white by default.
    /// </summary>
    public Color[] bgColors = new Color[5] { Color.white, Color.white, Color.white, Color.white, Color.white };

    public Color gradientBg0 = Color.white;
    public Color gradientBg1 = Color.black;

    public Color guiColorPathMarkerBg = Color.white;
    public Color guiColorPathMarkerText = Color.black;
    public Color guiColor = Color.white;
    public Color guiHiscoreColor = Color.yellow;

    public Color guiLevelListDarkColor;
    public Color gradientLevelList0;
    public Color gradientLevelList1;

    public Color ambientColor;
    public Color fogColor;
}
