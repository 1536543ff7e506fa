/*
 * Two sets of ray images that spin at their own speeds and grow in or shrink out around a reveal.
 * Initialize runs once: it collects the Image children of both parents, sets the scale to zero and
 * deactivates the object. Show reactivates the object and eases the scale up to showScale, and
 * Hide eases it down and deactivates the object at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LuckyBoxRays : MonoBehaviour
{
	public float showScale = 3;
	public int speedA = 60, speedB = 40;
	[SerializeField]
	private Transform rayParentA, rayParentB;
	private List<Image> rayImages;

	private bool initialized;
	private bool hiding;
	/// <summary>
	/// Calls Initialize first because it may be used before Awake has run on an inactive object;
	/// the getter reads the first image, so at least one image is needed.
	/// </summary>
	public Color Color{
		get
		{
			if (rayImages == null)
			{
				Initialize();
			}
			return rayImages[0].color;
		}
		set
		{
			if (rayImages == null)
			{
				Initialize();
			}

			for (int i = 0; i < rayImages.Count; i++)
			{
				rayImages[i].color = value;
			}
		}
	}

	private Transform trans;
	private void Initialize()
	{
		if (initialized)
			return;

		initialized = true;

		trans = transform;
		rayImages = new List<Image>();
		rayImages.AddRange(rayParentA.GetComponentsInChildren<Image>());
		rayImages.AddRange(rayParentB.GetComponentsInChildren<Image>());
		trans.localScale = Vector3.zero;

		gameObject.SetActive(false);
	}

	private void Awake()
	{
		Initialize();
	}

	public void Show()
	{
		// Repeated Show calls do not restart the grow, but a Show during the hide does. The object
		// is initialised, then activated, because a coroutine cannot start on an inactive object.
		Initialize();
		if (gameObject.activeSelf && !hiding) return;

		hiding = false;
		gameObject.SetActive(true);
		StopCoroutine("HideCor");
		StopCoroutine("ShowCor");
		StartCoroutine("ShowCor");
	}

	IEnumerator ShowCor()
	{
		Vector3 targetScale = Vector3.one * showScale;
		float speed = 6;
		do
		{
			// Each frame covers deltaTime*6 of the remaining gap, about 10% at 60 fps, so the
			// growth slows near the target; within 0.05 the scale snaps to it.
			trans.localScale = Vector3.Lerp(trans.localScale, targetScale, Time.deltaTime * speed);
			yield return null;
		}
		while (Vector3.Distance(trans.localScale, targetScale) > .05f);
		trans.localScale = targetScale;
	}

	public void Hide()
	{
		if (!gameObject.activeSelf) return;

		hiding = true;
		StopCoroutine("HideCor");
		StopCoroutine("ShowCor");
		StartCoroutine("HideCor");
	}

	IEnumerator HideCor()
	{
		Vector3 targetScale = Vector3.zero;
		float speed = 6;
		do
		{
			trans.localScale = Vector3.Lerp(trans.localScale, targetScale, Time.deltaTime * speed);
			yield return null;
		}
		while (Vector3.Distance(trans.localScale, targetScale) > .05f);
		trans.localScale = targetScale;
		gameObject.SetActive(false);
	}

	void Update()
	{
		// Degrees per second around z, turning only while the object is active.
		rayParentA.Rotate(0, 0, Time.deltaTime * speedA);
		rayParentB.Rotate(0, 0, Time.deltaTime * speedB);
	}
}
