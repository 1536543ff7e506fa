/*
 * Animates an object's scale between the scale it had at Awake and zero. Show and Hide set the
 * direction, note the start time and enable the component so that Update runs, and Update disables
 * it again once the scale arrives. The Immediately and WithoutAnim variants set the scale at once.
 * With disableObjectOnHide, the object is also deactivated when hidden and reactivated on show.
 */
using UnityEngine;

public class ScaleAnim : MonoBehaviour
{

	private float animStartTime;
	private float elapsedTime;
	public float speed = 0.5f;
	public bool hideImmediatelyAtAwake = false;
	public bool disableObjectOnHide = false;

	private Vector3 showScale;
	private Vector3 hideScale;
	public bool show;
	public bool debug;

	private bool awaked;

	/// <summary>
	/// Public methods call Awake if it has not run, and the flag keeps it to a single run, so
	/// showScale is the scale present on first use.
	/// </summary>
	void Awake () {
		if (awaked) {
			return;
		}

		if(debug)
			Debug.LogError("Awake " + this.name);

		awaked = true;

		showScale = this.transform.localScale;
		hideScale = Vector3.zero;

		if (hideImmediatelyAtAwake) {
			this.transform.localScale = hideScale;
			this.enabled = false;

			if (disableObjectOnHide) {
				this.gameObject.SetActive (false);
			}
		}

		// Left disabled until Show or Hide, so Update does not run at rest.
		this.enabled = false;
	}

	public void SetScale(Vector3 newShowScale) {
		if (!awaked)
			Awake();

		showScale = newShowScale;

		if (show) {
			this.transform.localScale = showScale;
		} else {
			this.transform.localScale = hideScale;
		}
	}

	public void Show () {
		if(debug)
			Debug.LogError("Show() > > > " + this.name + " ; awaked = " + awaked + ", show = " + show);

		if (!awaked)
			Awake();

		animStartTime = Time.realtimeSinceStartup;

		show = true;
		this.enabled = true;

		if (disableObjectOnHide) {
			this.gameObject.SetActive (true);
		}
	}

	public void ShowWithoutAnim () {
		if (!awaked)
			Awake();

		show = true;
		this.transform.localScale = showScale;

		if (disableObjectOnHide) {
			this.gameObject.SetActive (true);
		}
	}

	public void Hide () {
		if (!awaked)
			Awake();

		animStartTime = Time.realtimeSinceStartup;
		show = false;
		this.enabled = true;
	}
	public void HideImmediately () {
		if (!awaked)
			Awake();

		show = false;
		this.transform.localScale = hideScale;
		this.enabled = false;

		if (disableObjectOnHide) {
			this.gameObject.SetActive (false);
		}
	}

	void Update () {
		// The Lerp factor elapsed*speed grows with real time: at speed 0.5 it reaches 1 after 2 s,
		// so the scale lands on the target by then at the latest. Only x is compared, against
		// 0.03.
		elapsedTime = Time.realtimeSinceStartup - animStartTime;

		if (show) {
			if (Mathf.Abs(showScale.x - this.transform.localScale.x) > 0.03f) {
				this.transform.localScale = Vector3.Lerp(this.transform.localScale, showScale, elapsedTime * speed);
			} else {
				this.transform.localScale = showScale;
				this.enabled = false;
			}
		} else {
			if (Mathf.Abs(hideScale.x - this.transform.localScale.x) > 0.03f) {
				this.transform.localScale = Vector3.Lerp(this.transform.localScale, hideScale, elapsedTime * speed);
			} else {
				this.transform.localScale = hideScale;
				this.enabled = false;

				if (disableObjectOnHide) {
					this.gameObject.SetActive (false);
				}
			}

		}
	}
}
