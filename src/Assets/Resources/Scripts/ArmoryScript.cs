using System.Collections.Generic;
using UnityEngine;

// Every item the player can own, by name. An item's state is saved under its name:
// name+"unlocked", name+"hidden", name+"parts" (here) and name+"stolen" (PlayerScript).
public class ArmoryScript : MonoBehaviour
{
	public static ArmoryScript activeObject;

	public Dictionary<string, ItemScript> items;

	void Awake()
	{
		activeObject = this;
		name = GetType().ToString();
		DontDestroyOnLoad(gameObject);

		items = new Dictionary<string, ItemScript>();
		// the starting sword and shield
		AddItem(new ItemScript("Weapon00", ItemType.Weapon, string.Empty, 0, 1, new ItemEffect(ItemEffectType.BaseDamage, 5)));
		AddItem(new ItemScript("Armor00", ItemType.Armor, string.Empty, 0, 1, new ItemEffect(ItemEffectType.Armor, 100)));
		// the sword found in the chest of level 16_2
		AddItem(new ItemScript("Weapon01", ItemType.Weapon, "Level_16_2", -1, 1, new ItemEffect(ItemEffectType.BaseDamage, 15), new ItemEffect(ItemEffectType.Fire, 5)));
		// the rings of the 7th daily reward, the daily event and the weekly event
		AddItem(new ItemScript("ShuffleRing", ItemType.Ring, "DailyReward", -1, 1, new ItemEffect(ItemEffectType.ExtraShuffle, 1)));
		AddItem(new ItemScript("MakeOneRing", ItemType.Ring, "DailyEventReward", -1, 1, new ItemEffect(ItemEffectType.ExtraSpecial, 1)));
		AddItem(new ItemScript("SuperMovesRing", ItemType.Ring, "WeeklyEventReward", -1, 1, new ItemEffect(ItemEffectType.Moves, 3)));
		// +10% coins won; for sale once level 3 is won, or found in a chest
		AddItem(new ItemScript("CoinsRing", ItemType.Ring, "Level_3", 1000, 1, new ItemEffect(ItemEffectType.CoinCollectBoost, 10)));
		// for sale once their level is won: +10% coins bought, a sixth life, lives back 20% sooner, +20% resources won,
		// +20% business income, the score of a won level doubled, one more key box on the board
		AddItem(new ItemScript("DiscountRing", ItemType.Ring, "Level_5", 1500, 1, new ItemEffect(ItemEffectType.DiscountRing, 10)));
		AddItem(new ItemScript("LifeRing", ItemType.Ring, "Level_7", 2000, 1, new ItemEffect(ItemEffectType.LifeCapacity, 1)));
		AddItem(new ItemScript("RegenerationRing", ItemType.Ring, "Level_9", 1500, 1, new ItemEffect(ItemEffectType.LifeRegeneration, 20)));
		AddItem(new ItemScript("ResourcesRing", ItemType.Ring, "Level_11", 1000, 1, new ItemEffect(ItemEffectType.ResourceCollectBoost, 0.2f)));
		AddItem(new ItemScript("BusinessRing", ItemType.Ring, "Level_13", 1500, 1, new ItemEffect(ItemEffectType.ResourcesBusinessBoost, 0.2f)));
		AddItem(new ItemScript("HighScoreRing", ItemType.Ring, "Level_15", 1000, 1, new ItemEffect(ItemEffectType.HighScoreMultiplier, 2)));
		AddItem(new ItemScript("LuckRing", ItemType.Ring, "Level_17", 1500, 1, new ItemEffect(ItemEffectType.Luck, 1)));
		// the sword that multiplies the base damage (x1.2); for sale once level 19 is won
		AddItem(new ItemScript("Weapon02", ItemType.Weapon, "Level_19", 2500, 1, new ItemEffect(ItemEffectType.BaseDamage, 10), new ItemEffect(ItemEffectType.BaseDamagePercent, 1.2f)));

		ReloadObjects();
	}

	void AddItem(ItemScript item)
	{
		items.Add(item.itemName, item);
	}

	// an item with nothing to wait for is owned from the start; the others stay hidden until then
	public void ReloadObjects()
	{
		foreach (ItemScript item in items.Values)
		{
			bool owned = item.unlocksAt == string.Empty;
			item.unlocked = PlayerPrefs.HasKey(item.itemName + "unlocked") ? PlayerPrefs.GetInt(item.itemName + "unlocked") == 1 : owned;
			item.hidden = PlayerPrefs.HasKey(item.itemName + "hidden") ? PlayerPrefs.GetInt(item.itemName + "hidden") == 1 : !owned;
			item.collectedParts = PlayerPrefs.GetInt(item.itemName + "parts");
			item.stolen = PlayerPrefs.GetInt(item.itemName + "stolen") == 1;
		}
	}

	public void SaveItem(string key)
	{
		ItemScript item = items[key];
		PlayerPrefs.SetInt(item.itemName + "unlocked", item.unlocked ? 1 : 0);
		PlayerPrefs.SetInt(item.itemName + "hidden", item.hidden ? 1 : 0);
		PlayerPrefs.SetInt(item.itemName + "parts", item.collectedParts);
		PlayerPrefs.Save();
	}

	// the coins are taken by the caller
	public void BuyItem(string key)
	{
		items[key].unlocked = true;
		items[key].hidden = false;
		SaveItem(key);
	}

	// a won level shows the items that wait for it
	public void CheckForUnHideItem(string level)
	{
		foreach (ItemScript item in items.Values)
		{
			if (item.hidden && item.unlocksAt == level)
			{
				item.hidden = false;
				SaveItem(item.itemName);
			}
		}
	}
}
