/*
 * Shows the diamond shop's video button only when config enables video diamonds and a MENU video
 * ad is available.
 */
using UnityEngine;

public class DiamondShopController : MonoBehaviour
{

	#region singleton
	private static DiamondShopController instance = null;

	public static DiamondShopController Instance
	{
		get
		{
			if (instance == null)
			{
				// Searches the scene once and caches the result; returns null while none exists.
				instance = FindObjectOfType(typeof(DiamondShopController)) as DiamondShopController;

				if (instance == null)
				{
					return null;
				}
			}

			return instance;
		}
	}
	#endregion

	public GameObject videoButton;

	public void UpdateBoard()
	{
		videoButton.SetActive(ParametersFromConfig.SHOW_ADD_DIAMONDS_BY_VIDEO && PluginsBinding.Instance.IsAnyVideoAdAvaileable("MENU"));
	}
}
