/*
 * Exposes the live LevelEditor component through a static field, which is cleared on destroy.
 */
using UnityEngine;

public class LevelEditor : MonoBehaviour 
{
	public static LevelEditor CurrentInstance;

	private void Awake()
	{
		CurrentInstance = this;
	}

	private void OnDestroy()
	{
		CurrentInstance = null;
	}
}
