using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the item won in the lucky box over the board: its model, its name with the parts
/// collected, and a mark when it is only lent for a while.
/// </summary>
public class LuckyBoxPreview : MonoBehaviour
{
    public Text itemNameTxt;
    public GameObject temporaryMark;
    public Transform modelParent;
    private GameObject model;

    public void ShowUnlockedItem(CosmeticItem item)
    {
        ShowItem(item, false);
    }

    public void ShowTemporaryUnlockedItem(CosmeticItem item)
    {
        ShowItem(item, true);
    }

    public void HideItem()
    {
        if (model != null)
            Destroy(model);
        itemNameTxt.text = string.Empty;
        temporaryMark.SetActive(false);
        gameObject.SetActive(false);
    }

    private void ShowItem(CosmeticItem item, bool temporary)
    {
        HideItem();
        gameObject.SetActive(true);
        if (item.prefab != null)
            model = Instantiate(item.prefab, modelParent);
        itemNameTxt.text = temporary ? item.ItemName : item.ItemNameWithProgress;
        itemNameTxt.color = CosmeticItem.Colors.GetRarityColor(item.rarity);
        temporaryMark.SetActive(temporary);
    }
}
