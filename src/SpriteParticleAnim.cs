/*
 * Animates one sprite icon flying from a start point to an end point in three phases driven by
 * Update: pop in with scale and a small tilt, travel along an eased path, then shrink and hide.
 * Init must run first because it caches the transform and scales that the other methods use, and
 * it leaves the component disabled until StartAnim. Timing uses unscaled delta time, so the
 * animation plays even when Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteParticleAnim : MonoBehaviour
{
	private Transform trans;
	private Vector3 pos0;
	private Vector3 pos1;
	private Vector3 pos2;
	private Vector3 s0;
	private Vector3 s1;
	private Vector3 s2;
	private Vector3 currentPos;
	private Quaternion myRandomRot;
	private Quaternion identityRot = Quaternion.identity;
	private float factor;
	private float currentSpeed = 2f;
	private float speed = 2f;
	private float randomRangeSpeedFactor = 0.66f;
	private int randomRangePositionFactor = 70;
	private Phaze animPhaze;
	private Vector3 targetPos;

	public enum SpriteType {
		diamond,
		note,
		heart,
		key,
		coin,
		ball,
		goldKey

	}

	/// <summary>
	/// Activates only the child whose index equals the enum value, so child order must match
	/// SpriteType order.
	/// </summary>
	public void SetSprite(SpriteType type){
		for (int i = 0; i < trans.childCount; i++) {
			trans.GetChild (i).gameObject.SetActive (i == (int)type);
		}
	}

	public void Init ()
	{
		trans = transform;
		s2 = trans.localScale;
		s0 = Vector3.zero;
		s1 = s2 * 1.5f;
		this.enabled = false;
	}

	public void Hide ()
	{
		gameObject.SetActive (false);
		this.enabled = false;
	}

	public void StartAnim (Vector3 startPos, Vector3 endPos, float randomPositionRangeFactor = 1f)
	{
		currentSpeed = speed + Random.Range (-randomRangeSpeedFactor, randomRangeSpeedFactor);
		gameObject.SetActive (true);
		currentPos = startPos;
		pos0 = startPos;
		// The int overload of Random.Range is used here, so each offset is a whole number from -70
		// to 69 before scaling. The end point gets a narrower float spread of ±35 horizontally and
		// ±17.5 vertically.
		pos1 = startPos + new Vector3 (Random.Range (-randomRangePositionFactor, randomRangePositionFactor), Random.Range (-randomRangePositionFactor, randomRangePositionFactor), 0f) * randomPositionRangeFactor;
		pos2 = endPos + new Vector3 (Random.Range (-randomRangePositionFactor * 0.5f, randomRangePositionFactor * 0.5f), Random.Range (-randomRangePositionFactor * 0.25f, randomRangePositionFactor * 0.25f), 0f) * randomPositionRangeFactor;
		targetPos = startPos;
		trans.localScale = s0;
		trans.position = targetPos;
		trans.rotation = identityRot;
		factor = 0f;
		myRandomRot = Quaternion.Euler (0f, 0f, Random.Range (-20f, 20f));
		animPhaze = Phaze.scaleUp;
		this.enabled = true;
	}




	private void Update ()
	{
		switch (animPhaze) {
		case Phaze.scaleUp:
			{
				factor += Time.unscaledDeltaTime * currentSpeed;
				targetPos = Vector3.Lerp (pos0, pos1, factor);
				trans.localScale = Vector3.Lerp (s0, s1, factor);
				trans.rotation = Quaternion.Lerp (trans.rotation, myRandomRot, factor);
				if (factor >= 1f) {
					factor = 0f;
					trans.localScale = s2;
					animPhaze = Phaze.move;
				}
			}
			break;
		case Phaze.move:
			{
				// Easing toward 1.5 rather than 1 lets factor actually cross 1 in finite time,
				// which ends the phase. Lerp clamps the position to pos2 once it does.
				factor = Mathf.Lerp (factor, 1.5f, Time.unscaledDeltaTime * currentSpeed);
				targetPos = Vector3.Lerp (pos1, pos2, factor);
				if (factor >= 1f) {
					currentSpeed *= 2f;	
					factor = 0f;
					animPhaze = Phaze.scaleDown;
				}
			}
			break;
		case Phaze.scaleDown:
			{
				factor += Time.unscaledDeltaTime * currentSpeed;
				trans.localScale = Vector3.Lerp (s2, s0, factor);
				trans.rotation = Quaternion.Lerp (myRandomRot, identityRot, factor);
				if (factor >= 1f) {
					Hide ();
				}
			}
			break;
		}

		// The transform chases targetPos at a rate of 10 per second, which smooths the jumps
		// between phases.
		trans.position = Vector3.Lerp (trans.position, targetPos, Time.unscaledDeltaTime * 10f);
	}

	enum Phaze
	{
		scaleUp,
		move,
		scaleDown
	}
}
