/*
 * Keeps the cosmetic balls and hats of the ItemsContainer asset, with how many parts of each are
 * unlocked and which ball and hat are worn. Awake must run first: it loads the asset if none is
 * assigned, copies saved part counts into each item, stamps each item's itemType, and restores the
 * equipped ids. UnlockPart, EquipObject and SaveItems rely on that itemType. Each change to parts
 * rewrites the whole JSON list for that item type under "shopItems" plus the type. Temporary
 * choices live only in memory and hide the saved ones until RestoreEquippedObject.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cosmetic balls and hats of the ItemsContainer asset: parts collected towards each item,
/// the equipped ball and hat (for good, or for a while from the lucky box), the special-offer
/// items and the daily ticket counters. Progress is saved as the items' prefs records.
/// </summary>
public class Shop : MonoBehaviour
{
    private static Shop instance = null;
    public static Shop Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(Shop)) as Shop;
            return instance;
        }
    }

    /// <summary>
    /// JsonUtility cannot serialize a bare List at the top level, so the records are wrapped in
    /// this class.
    /// </summary>
    [System.Serializable]
    private class PrefsRecords
    {
        public List<CosmeticItem.PrefsRecord> records = new List<CosmeticItem.PrefsRecord>();
    }

    public ItemsContainer itemsContainer;
    public ShopPreview shopPreview;

    private CosmeticItem equippedBall;
    private CosmeticItem equippedHat;
    private CosmeticItem temporaryBall;
    private CosmeticItem temporaryHat;

    /// <summary>
    /// A temporary item wins over the equipped one until RestoreEquippedObject sets both temporary
    /// slots back to null.
    /// </summary>
    public CosmeticItem CurrentBall { get { return temporaryBall ?? equippedBall; } }
    public CosmeticItem CurrentHat { get { return temporaryHat ?? equippedHat; } }

    /// <summary>
    /// Read from and written to player prefs on every access, so the value persists without
    /// SaveItems.
    /// </summary>
    public int shopSilverTicketCounter
    {
        get { return GameDataManager.PlayerPrefsGetInt("shopSilverTicketCounter", 0); }
        set { GameDataManager.PlayerPrefsSetInt("shopSilverTicketCounter", value); }
    }

    public int shopGoldTicketCounter
    {
        get { return GameDataManager.PlayerPrefsGetInt("shopGoldTicketCounter", 0); }
        set { GameDataManager.PlayerPrefsSetInt("shopGoldTicketCounter", value); }
    }

    void Awake()
    {
        if (itemsContainer == null)
            itemsContainer = Resources.Load<ItemsContainer>("ItemsContainer");

        LoadItems(itemsContainer.balls, CosmeticItem.ItemType.Ball);
        LoadItems(itemsContainer.hats, CosmeticItem.ItemType.Hat);
        // With no saved id the lookup uses id 0, and an id that matches no item falls back to the
        // list's first item through FindItem.
        equippedBall = FindItem(itemsContainer.balls, GameDataManager.PlayerPrefsGetInt("equippedBall", 0));
        equippedHat = FindItem(itemsContainer.hats, GameDataManager.PlayerPrefsGetInt("equippedHat", 0));
    }

    public int PartsPerRarity(CosmeticItem.Rarity rarity)
    {
        switch (rarity)
        {
            case CosmeticItem.Rarity.Normal:
                return 3;
            case CosmeticItem.Rarity.Rare:
                return 6;
            case CosmeticItem.Rarity.Legendary:
                return 10;
            default:
                // Default items are owned from the start.
                return 0;
        }
    }

    private List<CosmeticItem> Items(CosmeticItem.ItemType type)
    {
        return type == CosmeticItem.ItemType.Ball ? itemsContainer.balls : itemsContainer.hats;
    }

    /// <summary>
    /// Returns the first item with a matching id, otherwise items[0]; on an empty list the index
    /// throws.
    /// </summary>
    private static CosmeticItem FindItem(List<CosmeticItem> items, int id)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].id == id)
                return items[i];
        }
        return items[0];
    }

    /// <summary>
    /// A saved record of -1 parts means the item is unlocked for good.
    /// </summary>
    private void LoadItems(List<CosmeticItem> items, CosmeticItem.ItemType type)
    {
        // The default JSON has no records, so on a first run every item keeps the unlockedParts
        // value from the asset.
        PrefsRecords saved = JsonUtility.FromJson<PrefsRecords>(GameDataManager.PlayerPrefsGetString("shopItems" + type, "{\"records\":[]}"));
        for (int i = 0; i < items.Count; i++)
        {
            items[i].itemType = type;
            for (int j = 0; j < saved.records.Count; j++)
            {
                // For example, a saved -1 on a Rare item becomes 6, the full count for its current
                // rarity. If two records share an id, the later one wins.
                if (saved.records[j].i == items[i].id)
                    items[i].unlockedParts = saved.records[j].u == -1 ? PartsPerRarity(items[i].rarity) : saved.records[j].u;
            }
        }
    }

    private void SaveItems(CosmeticItem.ItemType type)
    {
        PrefsRecords records = new PrefsRecords();
        // Every item of the type is written, not only the changed one, so one call saves all
        // progress for that type.
        List<CosmeticItem> items = Items(type);
        for (int i = 0; i < items.Count; i++)
            records.records.Add(items[i].GetPrefsRecord());
        GameDataManager.PlayerPrefsSetString("shopItems" + type, JsonUtility.ToJson(records));
    }

    /// <summary>
    /// A random item of the type that is still locked; when every one is unlocked, any of them.
    /// </summary>
    public CosmeticItem RollLockedItemForLotteryBox(CosmeticItem.ItemType type)
    {
        List<CosmeticItem> locked = new List<CosmeticItem>();
        List<CosmeticItem> items = Items(type);
        for (int i = 0; i < items.Count; i++)
        {
            if (!items[i].IsUnlocked)
                locked.Add(items[i]);
        }
        // When every item is unlocked, locked points at the full item list itself rather than a
        // copy.
        if (locked.Count == 0)
            locked = items;
        // The upper bound is exclusive, so with 2 locked items this returns index 0 or 1.
        return locked[Random.Range(0, locked.Count)];
    }

    public void UnlockPart(CosmeticItem item)
    {
        // No cap is applied here, and the new count is saved at once.
        item.unlockedParts++;
        SaveItems(item.itemType);
    }

    /// <summary>
    /// A temporary item is worn until RestoreEquippedObject; the one equipped for good stays saved.
    /// </summary>
    public void EquipObject(CosmeticItem item, bool temporary = false)
    {
        // The slot is chosen by itemType, which LoadItems set in Awake.
        if (item.itemType == CosmeticItem.ItemType.Ball)
        {
            if (temporary)
                temporaryBall = item;
            else
            {
                equippedBall = item;
                GameDataManager.PlayerPrefsSetInt("equippedBall", item.id);
            }
        }
        else
        {
            if (temporary)
                temporaryHat = item;
            else
            {
                equippedHat = item;
                GameDataManager.PlayerPrefsSetInt("equippedHat", item.id);
            }
        }
    }

    public bool IsEquippedTemporaryBall()
    {
        return temporaryBall != null;
    }

    public bool IsEquippedTemporaryHat()
    {
        return temporaryHat != null;
    }

    public void RestoreEquippedObject()
    {
        temporaryBall = null;
        temporaryHat = null;
    }

    /// <summary>
    /// The items of an offer are named by its parts, e.g. coconutBall_Sungalasses holds the items
    /// "coconutBall" and "Sungalasses".
    /// </summary>
    private List<CosmeticItem> SpecialOfferItems(ReviveManager.SpecialOffer offer)
    {
        List<CosmeticItem> offerItems = new List<CosmeticItem>();
        // Each name part is matched against both lists, so a name found in both adds one item from
        // each.
        foreach (string itemName in offer.ToString().Split('_'))
        {
            foreach (CosmeticItem item in itemsContainer.balls)
                if (item.itemName == itemName) offerItems.Add(item);
            foreach (CosmeticItem item in itemsContainer.hats)
                if (item.itemName == itemName) offerItems.Add(item);
        }
        return offerItems;
    }

    public bool AreUnlockedCurrentSpecialOfferItems(ReviveManager.SpecialOffer offer)
    {
        foreach (CosmeticItem item in SpecialOfferItems(offer))
        {
            if (!item.IsUnlocked)
                return false;
        }
        // An offer whose name matches no items counts as unlocked.
        return true;
    }

    public void UnlockSpecialOffer(ReviveManager.SpecialOffer offer)
    {
        foreach (CosmeticItem item in SpecialOfferItems(offer))
        {
            // Each offer item is filled to its full part count, saved, and equipped for good, so a
            // ball and a hat in one offer both become equipped.
            item.unlockedParts = PartsPerRarity(item.rarity);
            SaveItems(item.itemType);
            EquipObject(item);
        }
    }
}
