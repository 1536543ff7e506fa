using UnityEngine;

/// <summary>
/// One screen of BoardManager: its content is on while shown (the board's own object stays on, so
/// its controller keeps running); controls holds its buttons, which HideControls takes away while
/// a reward plays over the board. A board with useDimmer fades the black DimmerAnim in behind it
/// and out again.
/// </summary>
public class GuiBoard : MonoBehaviour
{
    public GameObject content;
    public GameObject controls;
    public bool useDimmer;

    public void Show()
    {
        content.SetActive(true);
        if (controls != null)
            controls.SetActive(true);
        if (useDimmer)
            DimmerAnim.Instance.Anim(true);
    }

    public void Hide()
    {
        HideWithoutDimmers();
        if (useDimmer)
            DimmerAnim.Instance.Anim(false);
    }

    public void HideWithoutDimmers()
    {
        content.SetActive(false);
    }

    public void HideControls()
    {
        if (controls != null)
            controls.SetActive(false);
    }
}
