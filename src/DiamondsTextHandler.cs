/*
 * Registers this object's Text with DiamondsManager on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondsTextHandler : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
		DiamondsManager.Instance.RegisterDiamondText (this.GetComponent<Text> ());
	}
}
