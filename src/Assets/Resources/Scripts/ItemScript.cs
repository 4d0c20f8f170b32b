/*
 * Describes one catalogue item: its kind, what it gives as one or more ItemEffect entries, when it
 * appears and what it costs. It also holds the per-player flags that ArmoryScript reads from and
 * writes to PlayerPrefs. The two static helpers turn an effect kind into its display text and into
 * the gem colour index its element damage goes with.
 */
using System.Collections.Generic;

// One item of ArmoryScript's catalogue; itemName is its key there, its prefab name under
// Items/Weapons or Items/Armor and the start of its saved keys.
public class ItemScript
{
	public string itemName;
	public ItemType itemType;
	/// <summary>
	/// Built from the constructor's params list, so an item can carry several effects: Weapon01
	/// gives BaseDamage 15 and Fire 5.
	/// </summary>
	public List<ItemEffect> itemEffects;

	/// <summary>
	/// ArmoryScript saves unlocked, hidden and collectedParts; it reads stolen back but does not
	/// write it, and it neither loads nor saves equipped.
	/// </summary>
	public bool equipped;
	public bool stolen;
	public bool hidden;
	public bool unlocked;

	// "DailyReward", "DailyEventReward", "WeeklyEventReward" or the level whose win shows the item
	public string unlocksAt;
	// coins; below 0 the item is not for sale
	public int price;
	/// <summary>
	/// Every item in ArmoryScript's catalogue passes 1.
	/// </summary>
	public int numberOfParts;
	public int collectedParts;

	/// <summary>
	/// Leaves the four flags at false and collectedParts at 0; ArmoryScript.ReloadObjects fills
	/// them from PlayerPrefs after the catalogue is built.
	/// </summary>
	public ItemScript(string itemName, ItemType itemType, string unlocksAt, int price, int numberOfParts, params ItemEffect[] effects)
	{
		this.itemName = itemName;
		this.itemType = itemType;
		this.unlocksAt = unlocksAt;
		this.price = price;
		this.numberOfParts = numberOfParts;
		// The params array is copied into a new list, so a call with no effects gives an empty
		// list rather than null.
		itemEffects = new List<ItemEffect>(effects);
	}

	// the effect's text, with '#' where its value goes
	public static string EffectText(ItemEffectType type)
	{
		// Any value not listed, SpiritPercent included, gets the spirit-multiplier text.
		switch (type)
		{
		case ItemEffectType.Armor: return LanguageManager.armorText;
		case ItemEffectType.BaseDamage: return LanguageManager.baseDamageText;
		case ItemEffectType.BaseDamagePercent: return LanguageManager.baseDamagePercentText;
		case ItemEffectType.LifeCapacity: return LanguageManager.maxLifeText;
		case ItemEffectType.LifeRegeneration: return LanguageManager.lifeRegenText;
		case ItemEffectType.CoinCollectBoost: return LanguageManager.coinBoostText;
		case ItemEffectType.ResourceCollectBoost: return LanguageManager.resourceBoostText;
		case ItemEffectType.ResourcesBusinessBoost: return LanguageManager.resourceBusinessText;
		case ItemEffectType.Luck: return LanguageManager.luckText;
		case ItemEffectType.DiscountRing: return LanguageManager.discountRingText;
		case ItemEffectType.ExtraShuffle: return LanguageManager.extraShuffleText;
		case ItemEffectType.ExtraSpecial: return LanguageManager.extraSpecialText;
		case ItemEffectType.HighScoreMultiplier: return LanguageManager.highSocreRingText;
		case ItemEffectType.Moves: return LanguageManager.extraMoveText;
		case ItemEffectType.Fire: return LanguageManager.fireText;
		case ItemEffectType.Water: return LanguageManager.waterText;
		case ItemEffectType.Nature: return LanguageManager.natureText;
		case ItemEffectType.Light: return LanguageManager.lightText;
		case ItemEffectType.Earth: return LanguageManager.earthText;
		case ItemEffectType.Spirit: return LanguageManager.spiritText;
		case ItemEffectType.FirePercent: return LanguageManager.firePercentDamagaText;
		case ItemEffectType.WaterPercent: return LanguageManager.waterPercentDamagaText;
		case ItemEffectType.NaturePercent: return LanguageManager.naturePercentDamagaText;
		case ItemEffectType.LightPercent: return LanguageManager.lightPercentDamagaText;
		case ItemEffectType.EarthPercent: return LanguageManager.earthPercentDamagaText;
		default: return LanguageManager.spiritPercentDamagaText;
		}
	}

	// the gem colour an element's damage goes with (PlayerScript.elementalDamage is indexed by colour)
	public static int IndexOfElement(ItemEffectType type)
	{
		// The flat and multiplier kinds of one element share a colour, so FirePercent gives
		// (int)GemColorEnum.Red = 0. Any kind not listed, Spirit and SpiritPercent included, falls
		// to Purple = 5.
		switch (type)
		{
		case ItemEffectType.Fire:
		case ItemEffectType.FirePercent:
			return (int)GemColorEnum.Red;
		case ItemEffectType.Water:
		case ItemEffectType.WaterPercent:
			return (int)GemColorEnum.Blue;
		case ItemEffectType.Nature:
		case ItemEffectType.NaturePercent:
			return (int)GemColorEnum.Green;
		case ItemEffectType.Light:
		case ItemEffectType.LightPercent:
			return (int)GemColorEnum.Yellow;
		case ItemEffectType.Earth:
		case ItemEffectType.EarthPercent:
			return (int)GemColorEnum.Brown;
		default:
			return (int)GemColorEnum.Purple;
		}
	}
}
