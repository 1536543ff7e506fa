/*
 * Describes one cosmetic ball or hat that the player unlocks by collecting parts. Unlock state
 * compares the collected part count with a per-rarity requirement taken from the Shop singleton,
 * so Shop.Instance must exist before IsUnlocked, NeededParts or ItemNameWithProgress are read.
 * Rarity also picks a translated label and a base or lighter display color. GetPrefsRecord packs
 * id and progress into a small serializable record for saving.
 */
using System;
using UnityEngine;

[Serializable]
public class CosmeticItem {
	public enum Rarity { Normal, Rare, Legendary, Default }
	public enum ItemType { Ball, Hat }

	[HideInInspector]
	public ItemType itemType;
	public int id;
	public string itemName;
	public int unlockedParts;

	public Rarity rarity;
	public GameObject prefab;

	public static int PartsPerRarity(Rarity rarity)
	{
		return Shop.Instance.PartsPerRarity(rarity);
	}

	/// <summary>
	/// Rare is labelled with the Epic translation key. Any value outside the four enum members,
	/// such as a bad cast from an int, throws.
	/// </summary>
	public static string RarityName(Rarity rarity)
	{
		switch (rarity)
		{
		case Rarity.Normal:
			return Translator.GetValidatedString("Normal");
		case Rarity.Rare:
			return Translator.GetValidatedString("Epic");
		case Rarity.Legendary:
			return Translator.GetValidatedString("Legendary");
		case Rarity.Default:
			return Translator.GetValidatedString("Default");
		default:
			throw new ArgumentOutOfRangeException("rarity", rarity, null);
		}
	}

	public string ItemName { get { return Translator.GetValidatedString(itemName); } }
	public bool IsUnlocked { get { return unlockedParts >= NeededParts; } }
	public int NeededParts { get { return PartsPerRarity(rarity); } }
	/// <summary>
	/// Parts are shown against the rarity requirement, so 3 collected of 10 needed gives "Name
	/// (3/10)".
	/// </summary>
	public string ItemNameWithProgress { get { return string.Format("{0} ({1}/{2})", Translator.GetValidatedString(itemName), unlockedParts.ToString(), NeededParts.ToString()); } }

	public static class Colors
	{
		public static readonly Color DefaultColor = new Color(0.3f, 0.3f, 0.3f);
		public static readonly Color NormalColor = new Color(0f, 0.35f, 0.74f);
		public static readonly Color RareColor = new Color(0.82f, 0.44f, 0.09f);
		public static readonly Color LegendaryColor = new Color(0.56f, 0f, 0.74f);

		public static readonly Color DefaultColorLighter = new Color(0.4f, 0.4f, 0.4f);
		public static readonly Color NormalColorLighter = new Color(0f, 0.56f, 1f);
		public static readonly Color RareColorLighter = new Color(0.93f, 0.67f, 0.14f);
		public static readonly Color LegendaryColorLighter = new Color(0.61f, 0f, 1f);

		public static Color GetRarityColor(Rarity rarity, bool lighter = false)
		{
			switch (rarity)
			{
			case Rarity.Normal:
				return lighter ? NormalColorLighter : NormalColor;
			case Rarity.Rare:
				return lighter ? RareColorLighter : RareColor;
			case Rarity.Legendary:
				return lighter ? LegendaryColorLighter : LegendaryColor;
			case Rarity.Default:
				return lighter ? DefaultColorLighter : DefaultColor;
			default:
				throw new Exception("There is no color defined for rarity " + rarity);
			}
		}
	}

	[Serializable]
	public struct PrefsRecord
	{
		public int i; // Item id
		public int u; // Ball unlockedParts (-1 if IsUnlocked -> this ball will be permanently unlocked from this moment)
	}

	/// <summary>
	/// Progress is stored as it is while the item is locked. For example, 5 parts with 5 needed is
	/// saved as u = -1, while 3 of 5 is saved as u = 3.
	/// </summary>
	public PrefsRecord GetPrefsRecord()
	{
		return new PrefsRecord {
			i = id,
			u = IsUnlocked ? -1 : unlockedParts
		};
	}
}
