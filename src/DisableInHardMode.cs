using UnityEngine;

public class DisableInHardMode : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// Checked once at Start; switching hard mode later does not bring the object back.
		if (GameManager.Instance.UseHardMode)
			this.gameObject.SetActive (false);
	}
}
