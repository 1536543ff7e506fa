/*
 * Static helpers for layers, transforms, mesh renderers and number formatting.
 */
using UnityEngine;
using System.Globalization;

public static class Utils
{
	/// <summary>
	/// Depth-first: sets the layer on trans and then on every descendant.
	/// </summary>
	public static void SetLayerRecursive(Transform trans, int layer)
	{
		trans.gameObject.layer = layer;
		
		for(int i=0; i<trans.childCount; ++i)
		{
			SetLayerRecursive(trans.GetChild(i), layer);
		}
	}
	
	
	public static void ResetTransform(Transform transform)
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Adds a MeshRenderer with shadow casting, shadow receiving, and reflection and light probes
	/// all off, and assigns the material as sharedMaterial.
	/// </summary>
	public static MeshRenderer AddMeshRenderer(GameObject gameObject, Material sharedMaterial)
	{
		MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
        meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		meshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		meshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
		meshRenderer.receiveShadows = false;
		meshRenderer.sharedMaterial = sharedMaterial;

		return meshRenderer;
	}

    /// <summary>
    /// Formats with the en-US group separator and no decimals, e.g. 1234567 gives 1,234,567.
    /// </summary>
    public static string CommaSeperated(int value)
    {
        CultureInfo numberFormat = new CultureInfo("en-us");
        return value.ToString("N0", numberFormat);
    }
}
