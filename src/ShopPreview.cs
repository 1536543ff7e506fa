using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop's view of one item: its name with the parts collected, and its model.
/// </summary>
public class ShopPreview : MonoBehaviour
{
    public Text itemNameTxt;
    public Transform modelParent;
    private GameObject model;

    public void UpdateItemPreview(CosmeticItem item)
    {
        if (model != null)
            Destroy(model);
        if (item.prefab != null)
            model = Instantiate(item.prefab, modelParent);
        itemNameTxt.text = item.ItemNameWithProgress;
        itemNameTxt.color = CosmeticItem.Colors.GetRarityColor(item.rarity);
    }
}
