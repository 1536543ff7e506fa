using System;
using UnityEngine;

/// Wraps texture of a specified brick type with it's name,
/// field name and can contain scale to apply if brick will use it.
[System.Serializable]
public class BrickTextureInfo 
{
	#region Structure

    /// <summary>
    /// Defines a changing of default texture for specified brick.
    /// </summary>
    public enum TextureType
    {
        /// <summary>
        /// Means there is not any exceptions and default texture should be set.
        /// </summary>
        DefaultSetting = 0,
        /// <summary>
        /// Means that brick will use a changed main texture.
        /// </summary>
        MainTextureChange = 1,
        /// <summary>
        /// Means that brick will use a scaled texture.
        /// </summary>
        ScaledTexture = 2,
    }

	#endregion

	#region Members

	/// <summary>
	/// Chanching the brick back mode.
	/// </summary>
	public TextureType textureType;
	/// <summary>
	/// The name of texture.
	/// </summary>
	public string nameOfTexture;
	/// <summary>
	/// The name of texture's object field.
	/// </summary>
	public string textureFieldName;
	/// <summary>
	/// The brick scale.
	/// </summary>
	public float textureScale;

	#endregion
}
