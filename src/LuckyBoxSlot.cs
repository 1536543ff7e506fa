/*
 * One prize slot. Start caches the chest parts, the highlight and an optional big icon from a
 * fixed child layout, and records the starting transforms. ShowBigIcon lifts the big icon onto
 * winningSlotParent for the reveal. ResetChest restores the slot and the icon to the recorded
 * transforms and the full chest state.
 */
using UnityEngine;
using UnityEngine.UI;

public class LuckyBoxSlot : MonoBehaviour
{
	private Transform trans;

	[HideInInspector]
	public Image slotHi;
	[HideInInspector]
	public Image[] bgImages;
	[HideInInspector]
	public Image bigIcon;
	[HideInInspector]
	public Transform bgTrans;
	[HideInInspector]
	public Transform bigIconTrans;
	private Image chestUp;
	private Image chestDown;
	private GameObject chestIcon;
	private GameObject txt;
	private Vector3 startLocalPos;
	private Vector3 startLocalScale;
	private Vector3 startBigIconPos;
	private Vector3 startBigIconScale;
	private Transform startBigIconParent;

	void Start()
	{
		trans = transform;
		startLocalPos = trans.localPosition;
		startLocalScale = trans.localScale;

		slotHi = trans.Find("SlotHi").GetComponent<Image>();
		
		// Every lookup except IcoBig must find its child under child 0, or these lines throw;
		// BgShadow must also have an Image child.
		chestUp = trans.GetChild(0).Find("Up").GetComponent<Image>();
		chestDown = trans.GetChild(0).Find("Down").GetComponent<Image>();
		chestIcon = trans.GetChild(0).Find("Ico").gameObject;
		bgTrans = trans.GetChild(0).Find("BgShadow");

		bgImages = new Image[2];
		bgImages[0] = bgTrans.GetComponent<Image>();
		bgImages[1] = bgTrans.GetChild(0).GetComponent<Image>();

		txt = trans.GetChild(0).Find("Txt").gameObject;

		bigIconTrans = trans.GetChild(0).Find("IcoBig");

		slotHi.enabled = false;
		// Slots without IcoBig keep bigIcon null, and both the reset and the reveal skip the icon
		// for them.
		if (bigIconTrans != null)
		{
			bigIcon = bigIconTrans.GetComponent<Image>();
			startBigIconParent = bigIconTrans.parent;
			startBigIconPos = bigIconTrans.localPosition;
			startBigIconScale = bigIconTrans.localScale;
		}
	}

	/// <summary>
	/// Uses the values recorded in Start, so it must not run before Start.
	/// </summary>
	public void ResetChest()
	{
		trans.parent = LuckyBoxManager.Instance.slotsParent;
		trans.localPosition = startLocalPos;
		trans.localScale = startLocalScale;

		chestUp.fillAmount = 1;
		chestDown.fillAmount = 1;
		chestIcon.SetActive(true);
		for (int i = 0; i < bgImages.Length; i++)
		{
			bgImages[i].enabled = true;
		}
		txt.SetActive(true);

		if (bigIconTrans != null)
		{
			bigIcon.enabled = false;
			bigIconTrans.parent = startBigIconParent;
			bigIconTrans.localPosition = startBigIconPos;
			bigIconTrans.localScale = startBigIconScale;
		}
	}

	public void ShowBigIcon()
	{
		if (bigIconTrans != null)
		{
			bigIcon.enabled = true;
			bigIconTrans.transform.parent = LuckyBoxManager.Instance.winningSlotParent;
			bigIconTrans.localPosition = Vector3.zero;
			// Centred on the winning parent at double scale; ResetChest reverses all three
			// changes.
			bigIconTrans.localScale = Vector3.one * 2;
		}
	}
}
