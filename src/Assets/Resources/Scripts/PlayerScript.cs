/*
 * Builds and maintains the player's combat and economy bonuses from the items they have equipped,
 * keeping the totals in static fields that other scripts can read. Start rebuilds all totals from
 * the '#'-separated item names saved under the "EquippedItems" PlayerPrefs key, looking each name
 * up in ArmoryScript.activeObject.items. It needs that armory instance, with its items loaded,
 * before Start runs. After that, the equip, unequip, steal and recover methods keep the totals as
 * running sums by adding or subtracting one item's effect values at a time. Each equip or unequip
 * writes the new item list back through SaveEquipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Start publishes the instance in activeObject, and all stat fields are static. A second
/// instance's Start would therefore reset the shared totals and recompute them from the saved list.
/// </summary>
public class PlayerScript : MonoBehaviour
{
	// Public

	[HideInInspector]
	public ItemScript weapon;
	[HideInInspector]
	public ItemScript armor;
	[HideInInspector]
	public List<ItemScript> rings;
	[HideInInspector]
	public ItemScript pet;

	/// <summary>
	/// Running totals over the effects of equipped items that are not stolen. Every change adds or
	/// subtracts one item's values here; none of these methods recomputes them from scratch.
	/// </summary>
	public static int totalArmor;
	public static int baseDamage;
	/// <summary>
	/// Eight slots indexed by ItemScript.IndexOfElement for the effect's type. Start allocates new
	/// arrays each time it runs.
	/// </summary>
	public static int[] elementalDamage;
	/// <summary>
	/// Start and EquipWeapon store a total of exactly 0 as 1, and EquipWeapon turns 1 back into 0
	/// before adding the new weapon's share. The same scheme applies to each elementalPercentDamage
	/// slot.
	/// </summary>
	public static float basePercentDamage;
	public static float[] elementalPercentDamage;
	public static int extraLifeCapacity;
	public static float lifeRegeneration;
	public static float extraCoins;
	public static bool extraKey,
		extraShuffle,
		extraSpecial;
	/// <summary>
	/// Start assigns this from the last matching effect, while the other methods add to it or
	/// subtract from it.
	/// </summary>
	public static float highScoreMultiplier;
	public static float extraResources,
		extraBussines;
	/// <summary>
	/// Start and EquipRing clamp this to at most 6. The other methods apply no clamp.
	/// </summary>
	public static int movesToAdd;
	public static bool discountRing;

	/// <summary>
	/// The most recently started instance, set at the start of Start.
	/// </summary>
	public static PlayerScript activeObject = null;

	/// <summary>
	/// Resets every static total, then rebuilds them from the saved equipped list. It also sets
	/// equipped on each listed armory item and fills the weapon, armor, pet and ring slots.
	/// </summary>
	void Start ()
	{
		activeObject = this;

		elementalDamage = new int[8];
		elementalPercentDamage = new float[8];

		elementalDamage [6] = 0;
		elementalPercentDamage [6] = 1;
		elementalDamage [7] = 0;
		elementalPercentDamage [7] = 1;

		totalArmor = 0;
		baseDamage = 0;
		basePercentDamage = 0.0f;
		extraBussines = 0.0f;
		extraKey = false;
		extraShuffle = false;
		extraSpecial = false;
		discountRing = false;
		extraLifeCapacity = 0;
		lifeRegeneration = 0.0f;

		extraCoins = 0.0f;
		extraResources = 0.0f;
		highScoreMultiplier = 0.0f;

		movesToAdd = 0;

		// Zeroes all eight slots of both arrays, including indices 6 and 7 assigned just above, so
		// effect sums start from zero.
		for (int i = 0; i < elementalPercentDamage.Length; i++) {
			elementalDamage [i] = 0;
			elementalPercentDamage [i] = 0.0f;
		}

		rings = new List<ItemScript> ();

		// On first run, no saved list exists, so a default list with one weapon and one armor is
		// written before it is read.
		if (!PlayerPrefs.HasKey ("EquippedItems")) {
			PlayerPrefs.SetString ("EquippedItems", "Weapon00#Armor00");
			PlayerPrefs.Save ();
		}

		// Strips repeated names from the saved list first, so a name that appears again after its
		// first entry is not summed twice.
		CheckForMultipleItems ();

		string[] items = PlayerPrefs.GetString ("EquippedItems").Split (new char[]{ '#' });

		for (int i = 0; i < items.Length; i++) {

			// Empty entries, such as those from an empty saved string or a trailing '#', are
			// skipped rather than looked up.
			if (items [i] == string.Empty) {
				continue;
			}

			// Weapon, pet and armor are single slots, so a later name of the same type replaces an
			// earlier one, though both stay marked equipped. Rings accumulate instead.
			if (ArmoryScript.activeObject.items [items [i]].itemType == ItemType.Weapon) {
				weapon = ArmoryScript.activeObject.items [items [i]];
				ArmoryScript.activeObject.items [items [i]].equipped = true;
			}

			if (ArmoryScript.activeObject.items [items [i]].itemType == ItemType.Pet) {
				pet = ArmoryScript.activeObject.items [items [i]];
				ArmoryScript.activeObject.items [items [i]].equipped = true;
			}

			if (ArmoryScript.activeObject.items [items [i]].itemType == ItemType.Armor) {
				armor = ArmoryScript.activeObject.items [items [i]];
				ArmoryScript.activeObject.items [items [i]].equipped = true;
			}

			if (ArmoryScript.activeObject.items [items [i]].itemType == ItemType.Ring) {
				rings.Add (ArmoryScript.activeObject.items [items [i]]);
				ArmoryScript.activeObject.items [items [i]].equipped = true;
			}


			// A stolen item still fills its slot and counts as equipped but contributes no
			// effects. RecoverWeapon adds the weapon's effects back when it is recovered.
			if (ArmoryScript.activeObject.items [items [i]].stolen) {
				continue;
			}

			// Effect values are floats. Wherever they are cast to int before adding, the fraction
			// is dropped: 2.7 adds 2.
			for (int j = 0; j < ArmoryScript.activeObject.items [items [i]].itemEffects.Count; j++) {
				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.Armor) {
					totalArmor += (int)ArmoryScript.activeObject.items [items [i]].itemEffects [j].value;
				}

				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.BaseDamage) {
					baseDamage += (int)ArmoryScript.activeObject.items [items [i]].itemEffects [j].value;
				}

				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.BaseDamagePercent) {
					basePercentDamage += ArmoryScript.activeObject.items [items [i]].itemEffects [j].value;
				}

				// IsPureElementalDamage and IsPercentElementalDamage select the effect types that
				// IndexOfElement maps to a slot in the eight-slot arrays.
				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].IsPureElementalDamage ()) {
					int index = ItemScript.IndexOfElement (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type);
					elementalDamage [index] += (int)ArmoryScript.activeObject.items [items [i]].itemEffects [j].value;
				}

				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].IsPercentElementalDamage ()) {
					int index = ItemScript.IndexOfElement (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type);
					// The percent value is truncated here by the int cast, so 0.5 adds 0 to the
					// slot.
					elementalPercentDamage [index] += (int)ArmoryScript.activeObject.items [items [i]].itemEffects [j].value;
				}

				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.LifeCapacity) {
					extraLifeCapacity += (int)ArmoryScript.activeObject.items [items [i]].itemEffects [j].value;
					// Life capacity changed, so the life display is rebuilt, but only if a
					// LifeManager exists in the scene.
					if (LifeManager.activeObject != null) {
						LifeManager.activeObject.ReloadObjects ();
					}
				}

				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.LifeRegeneration) {
					lifeRegeneration += (int)ArmoryScript.activeObject.items [items [i]].itemEffects [j].value;
					if (LifeManager.activeObject != null) {
						LifeManager.activeObject.ReloadObjects ();
					}
				}

				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.CoinCollectBoost) {
					extraCoins += ArmoryScript.activeObject.items [items [i]].itemEffects [j].value;
				}

				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.ResourceCollectBoost) {
					extraResources += ArmoryScript.activeObject.items [items [i]].itemEffects [j].value;
				}

				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.ResourcesBusinessBoost) {
					extraBussines += ArmoryScript.activeObject.items [items [i]].itemEffects [j].value;
				}

				// Flag effects only switch on; having several items with the same flag gives the
				// same result as having one.
				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.Luck) {
					extraKey = true;
				}

				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.ExtraShuffle) {
					extraShuffle = true;
				}
                
				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.ExtraSpecial) {
					extraSpecial = true;
				}

				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.HighScoreMultiplier) {
					// Assigned rather than summed. With two such items, the one later in the saved
					// list sets the value.
					highScoreMultiplier = ArmoryScript.activeObject.items [items [i]].itemEffects [j].value;
				}

				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.Moves) {
					movesToAdd += (int)ArmoryScript.activeObject.items [items [i]].itemEffects [j].value;
				}

				if (ArmoryScript.activeObject.items [items [i]].itemEffects [j].type == ItemEffectType.DiscountRing) {
					discountRing = true;
				}
				
			}

		}

		// A total of exactly 0 becomes 1. With no percent effects the value is 1; with a single
		// 0.25 effect it stays 0.25.
		if (basePercentDamage == 0.0f) {
			basePercentDamage = 1;
		}

		// Applies the same 0-to-1 rule to each elemental percent slot on its own.
		for (int i = 0; i < elementalPercentDamage.Length; i++) {
			if (elementalPercentDamage [i] == 0.0f) {
				elementalPercentDamage [i] = 1;
			}
		}

		// Caps the bonus at 6 moves, so effects summing to 9 give 6.
		if (movesToAdd > 6) {
			movesToAdd = 6;
		}
	}

	// region <Item equipping

	public void EquipWeapon (ItemScript itemScript)
	{
		// Replacing the weapon first subtracts the old weapon's effects, then adds the new one's.
		// The loop condition skips the subtraction when the old weapon is stolen, because
		// StealWeapon has already removed its effects.
		for (int j = 0; !weapon.stolen && j < weapon.itemEffects.Count; j++) {
			if (weapon.itemEffects [j].type == ItemEffectType.Armor) {
				totalArmor -= (int)weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.BaseDamage) {
				baseDamage -= (int)weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.BaseDamagePercent) {
				basePercentDamage -= weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].IsPureElementalDamage ()) {
				int index = ItemScript.IndexOfElement (weapon.itemEffects [j].type);
				elementalDamage [index] -= (int)weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].IsPercentElementalDamage ()) {
				int index = ItemScript.IndexOfElement (weapon.itemEffects [j].type);
				elementalPercentDamage [index] -= (int)weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.LifeCapacity) {
				extraLifeCapacity -= (int)weapon.itemEffects [j].value;
				if (LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (weapon.itemEffects [j].type == ItemEffectType.LifeRegeneration) {
				lifeRegeneration -= (int)weapon.itemEffects [j].value;
				if (LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (weapon.itemEffects [j].type == ItemEffectType.CoinCollectBoost) {
				extraCoins -= weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.ResourceCollectBoost) {
				extraResources -= weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.ResourcesBusinessBoost) {
				extraBussines -= weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.Luck) {
				extraKey = false;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.DiscountRing) {
				discountRing = false;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.ExtraShuffle) {
				extraShuffle = false;
			}
			
			if (weapon.itemEffects [j].type == ItemEffectType.ExtraSpecial) {
				extraSpecial = false;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.HighScoreMultiplier) {
				highScoreMultiplier -= weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.Moves) {
				movesToAdd -= (int)weapon.itemEffects [j].value;
			}

		}

		// Turns a neutral 1 back into 0 so the new weapon's percent is added from zero. A real
		// total of exactly 1.0 is treated the same way.
		if (basePercentDamage == 1.0f) {
			basePercentDamage = 0;
		}

		// The old weapon is marked unequipped before the new one is marked equipped. Passing the
		// current weapon therefore leaves it equipped, with its effects subtracted and then added
		// again.
		weapon.equipped = false;

		itemScript.equipped = true;
		weapon = itemScript;
		for (int i = 0; i < elementalPercentDamage.Length; i++) {
			if (elementalPercentDamage [i] == 1.0f) {
				elementalPercentDamage [i] = 0;
			}
		}


		// Adds the incoming weapon's effects. The incoming item's stolen flag is not consulted.
		for (int i = 0; i < weapon.itemEffects.Count; i++) {
			if (weapon.itemEffects [i].type == ItemEffectType.Armor) {
				totalArmor += (int)weapon.itemEffects [i].value;
			}

			if (weapon.itemEffects [i].type == ItemEffectType.BaseDamage) {
				baseDamage += (int)weapon.itemEffects [i].value;
			}

			if (weapon.itemEffects [i].type == ItemEffectType.BaseDamagePercent) {
				basePercentDamage += weapon.itemEffects [i].value;
			}

			if (weapon.itemEffects [i].IsPureElementalDamage ()) {
				int index = ItemScript.IndexOfElement (weapon.itemEffects [i].type);
				elementalDamage [index] += (int)weapon.itemEffects [i].value;
			}

			if (weapon.itemEffects [i].IsPercentElementalDamage ()) {
				int index = ItemScript.IndexOfElement (weapon.itemEffects [i].type);
				elementalPercentDamage [index] += (int)weapon.itemEffects [i].value;
			}

			if (weapon.itemEffects [i].type == ItemEffectType.LifeCapacity) {
				extraLifeCapacity += (int)weapon.itemEffects [i].value;
				if (LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (weapon.itemEffects [i].type == ItemEffectType.LifeRegeneration) {
				lifeRegeneration += (int)weapon.itemEffects [i].value;
				if (LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (weapon.itemEffects [i].type == ItemEffectType.CoinCollectBoost) {
				extraCoins += weapon.itemEffects [i].value;
			}

			if (weapon.itemEffects [i].type == ItemEffectType.ResourceCollectBoost) {
				extraResources += weapon.itemEffects [i].value;
			}

			if (weapon.itemEffects [i].type == ItemEffectType.ResourcesBusinessBoost) {
				extraBussines += weapon.itemEffects [i].value;
			}

			if (weapon.itemEffects [i].type == ItemEffectType.Luck) {
				extraKey = true;
			}

			if (weapon.itemEffects [i].type == ItemEffectType.DiscountRing) {
				discountRing = true;
			}

			if (weapon.itemEffects [i].type == ItemEffectType.ExtraShuffle) {
				extraShuffle = true;
			}
			
			if (weapon.itemEffects [i].type == ItemEffectType.ExtraSpecial) {
				extraSpecial = true;
			}

			if (weapon.itemEffects [i].type == ItemEffectType.HighScoreMultiplier) {
				highScoreMultiplier += weapon.itemEffects [i].value;
			}

			if (weapon.itemEffects [i].type == ItemEffectType.Moves) {
				movesToAdd += (int)weapon.itemEffects [i].value;
			}

		}

		// Restores the 1 stored for a zero percent total, as Start does. For example, a weapon
		// with no percent effect leaves 0, which becomes 1.
		if (basePercentDamage == 0.0f) {
			basePercentDamage = 1;
		}

		for (int i = 0; i < elementalPercentDamage.Length; i++) {
			if (elementalPercentDamage [i] == 0.0f) {
				elementalPercentDamage [i] = 1;
			}
		}

		// Persists the new slot contents so the next Start rebuilds the same totals.
		SaveEquipped ();
	}

	/// <summary>
	/// Adds one ring's effects to the totals and appends it to rings. No effects are removed first,
	/// and the stolen flag is not checked.
	/// </summary>
	public void EquipRing (ItemScript itemScript)
	{

		foreach (ItemScript item in rings) {
			if (item.itemName == itemScript.itemName) {
				break;
			}
		}

		// Same per-type accumulation as Start, but HighScoreMultiplier is added here instead of
		// assigned.
		for (int j = 0; j < itemScript.itemEffects.Count; j++) {
			if (itemScript.itemEffects [j].type == ItemEffectType.Armor) {
				totalArmor += (int)itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.BaseDamage) {
				baseDamage += (int)itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.BaseDamagePercent) {
				basePercentDamage += itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].IsPureElementalDamage ()) {
				int index = ItemScript.IndexOfElement (itemScript.itemEffects [j].type);
				elementalDamage [index] += (int)itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].IsPercentElementalDamage ()) {
				int index = ItemScript.IndexOfElement (itemScript.itemEffects [j].type);
				elementalPercentDamage [index] += (int)itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.LifeCapacity) {
				extraLifeCapacity += (int)itemScript.itemEffects [j].value;
				if (LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.LifeRegeneration) {
				lifeRegeneration += (int)itemScript.itemEffects [j].value;
				if (LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.CoinCollectBoost) {
				extraCoins += itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.ResourceCollectBoost) {
				extraResources += itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.ResourcesBusinessBoost) {
				extraBussines += itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.Luck) {
				extraKey = true;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.DiscountRing) {
				discountRing = true;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.ExtraShuffle) {
				extraShuffle = true;
			}
			
			if (itemScript.itemEffects [j].type == ItemEffectType.ExtraSpecial) {
				extraSpecial = true;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.HighScoreMultiplier) {
				// The int cast drops any fraction of the multiplier, so 1.5 adds 1.
				highScoreMultiplier += (int)itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.Moves) {
				movesToAdd += (int)itemScript.itemEffects [j].value;
			}

		}

		// Reapplies the 6-move cap after the ring's moves are added.
		if (movesToAdd > 6) {
			movesToAdd = 6;
		}


		// Marks the ring equipped and appends it, then saves the list with the ring at the end.
		itemScript.equipped = true;
		rings.Add (itemScript);
		SaveEquipped ();
	}

	/// <summary>
	/// Returns the name of the item it un-steals, or an empty string if none is stolen. The current
	/// weapon takes priority and gets its effects added back. Otherwise one stolen armory item is
	/// cleared without touching any totals.
	/// </summary>
	public string RecoverWeapon ()
	{

		if (weapon.stolen) {
			weapon.stolen = false;
			// The stolen state is saved per item under its name plus "stolen": 0 means not stolen
			// and 1 means stolen.
			PlayerPrefs.SetInt (weapon.itemName + "stolen", 0);

			for (int j = 0; j < weapon.itemEffects.Count; j++) {
				if (weapon.itemEffects [j].type == ItemEffectType.Armor) {
					totalArmor += (int)weapon.itemEffects [j].value;
				}

				if (weapon.itemEffects [j].type == ItemEffectType.BaseDamage) {
					baseDamage += (int)weapon.itemEffects [j].value;
				}

				if (weapon.itemEffects [j].type == ItemEffectType.BaseDamagePercent) {
					basePercentDamage += weapon.itemEffects [j].value;
				}

				if (weapon.itemEffects [j].IsPureElementalDamage ()) {
					int index = ItemScript.IndexOfElement (weapon.itemEffects [j].type);
					elementalDamage [index] += (int)weapon.itemEffects [j].value;
				}

				if (weapon.itemEffects [j].IsPercentElementalDamage ()) {
					int index = ItemScript.IndexOfElement (weapon.itemEffects [j].type);
					elementalPercentDamage [index] += (int)weapon.itemEffects [j].value;
				}

				if (weapon.itemEffects [j].type == ItemEffectType.LifeCapacity) {
					extraLifeCapacity += (int)weapon.itemEffects [j].value;
					if(LifeManager.activeObject != null) {
						LifeManager.activeObject.ReloadObjects ();
					}
				}

				if (weapon.itemEffects [j].type == ItemEffectType.LifeRegeneration) {
					lifeRegeneration += (int)weapon.itemEffects [j].value;
					if(LifeManager.activeObject != null) {
						LifeManager.activeObject.ReloadObjects ();
					}
				}

				if (weapon.itemEffects [j].type == ItemEffectType.CoinCollectBoost) {
					extraCoins += weapon.itemEffects [j].value;
				}

				if (weapon.itemEffects [j].type == ItemEffectType.ResourceCollectBoost) {
					extraResources += weapon.itemEffects [j].value;
				}

				if (weapon.itemEffects [j].type == ItemEffectType.ResourcesBusinessBoost) {
					extraBussines += weapon.itemEffects [j].value;
				}

				if (weapon.itemEffects [j].type == ItemEffectType.Luck) {
					extraKey = true;
				}

				if (weapon.itemEffects [j].type == ItemEffectType.DiscountRing) {
					discountRing = true;
				}

				if (weapon.itemEffects [j].type == ItemEffectType.ExtraShuffle) {
					extraShuffle = true;
				}
				
				if (weapon.itemEffects [j].type == ItemEffectType.ExtraSpecial) {
					extraSpecial = true;
				}

				if (weapon.itemEffects [j].type == ItemEffectType.HighScoreMultiplier) {
					highScoreMultiplier += weapon.itemEffects [j].value;
				}

				if (weapon.itemEffects [j].type == ItemEffectType.Moves) {
					movesToAdd += (int)weapon.itemEffects [j].value;
				}

			}

			PlayerPrefs.SetInt (weapon.itemName + "stolen", 0);
			return weapon.itemName;
		}
		// Used only when the current weapon is not stolen.
		string keyToRecover = string.Empty;
		// Scans the whole armory and keeps the last stolen key in iteration order, so each call
		// recovers at most one item.
		foreach (var keyitem in ArmoryScript.activeObject.items) {
			if (keyitem.Value.stolen) {
				keyToRecover = keyitem.Key;
			}
		}
		if (keyToRecover != string.Empty) {
			// Only the flag and the saved value change here; no stat totals are touched.
			ArmoryScript.activeObject.items [keyToRecover].stolen = false;
			PlayerPrefs.SetInt (ArmoryScript.activeObject.items [keyToRecover].itemName + "stolen", 0);
			return ArmoryScript.activeObject.items [keyToRecover].itemName;
		}
		// Nothing is stolen, and callers get an empty string.
		return string.Empty;
	}

	/// <summary>
	/// Marks the current weapon stolen, saves 1 under its stolen key and subtracts its effects. The
	/// weapon stays in its slot and in the saved list. Start and EquipWeapon later read the stolen
	/// flag to avoid counting or removing those effects again.
	/// </summary>
	public void StealWeapon ()
	{
		weapon.stolen = true;
		PlayerPrefs.SetInt (weapon.itemName + "stolen", 1);

		// Mirrors the subtraction in EquipWeapon. Flag effects are set to false even if another
		// equipped item also grants them.
		for (int j = 0; j < weapon.itemEffects.Count; j++) {

			if (weapon.itemEffects [j].type == ItemEffectType.Armor) {
				totalArmor -= (int)weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.BaseDamage) {
				baseDamage -= (int)weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.BaseDamagePercent) {
				basePercentDamage -= weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].IsPureElementalDamage ()) {
				int index = ItemScript.IndexOfElement (weapon.itemEffects [j].type);
				elementalDamage [index] -= (int)weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].IsPercentElementalDamage ()) {
				int index = ItemScript.IndexOfElement (weapon.itemEffects [j].type);
				elementalPercentDamage [index] -= (int)weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.LifeCapacity) {
				extraLifeCapacity -= (int)weapon.itemEffects [j].value;
				if(LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (weapon.itemEffects [j].type == ItemEffectType.LifeRegeneration) {
				lifeRegeneration -= (int)weapon.itemEffects [j].value;
				if(LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (weapon.itemEffects [j].type == ItemEffectType.CoinCollectBoost) {
				extraCoins -= weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.ResourceCollectBoost) {
				extraResources -= weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.ResourcesBusinessBoost) {
				extraBussines -= weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.Luck) {
				extraKey = false;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.DiscountRing) {
				discountRing = false;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.ExtraShuffle) {
				extraShuffle = false;
			}
			
			if (weapon.itemEffects [j].type == ItemEffectType.ExtraSpecial) {
				extraSpecial = false;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.HighScoreMultiplier) {
				highScoreMultiplier -= weapon.itemEffects [j].value;
			}

			if (weapon.itemEffects [j].type == ItemEffectType.Moves) {
				movesToAdd -= (int)weapon.itemEffects [j].value;
			}

		}

	}

	/// <summary>
	/// Removes a ring's effects from the totals, clears its equipped flag and removes it from
	/// rings. The caller must pass a ring whose effects are currently counted.
	/// </summary>
	public void UnequipRing (ItemScript itemScript)
	{
		for (int j = 0; j < itemScript.itemEffects.Count; j++) {

			if (itemScript.itemEffects [j].type == ItemEffectType.Armor) {
				totalArmor -= (int)itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.BaseDamage) {
				baseDamage -= (int)itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.BaseDamagePercent) {
				basePercentDamage -= itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].IsPureElementalDamage ()) {
				int index = ItemScript.IndexOfElement (itemScript.itemEffects [j].type);
				elementalDamage [index] -= (int)itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].IsPercentElementalDamage ()) {
				int index = ItemScript.IndexOfElement (itemScript.itemEffects [j].type);
				elementalPercentDamage [index] -= (int)itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.LifeCapacity) {
				extraLifeCapacity -= (int)itemScript.itemEffects [j].value;
				if (LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.LifeRegeneration) {
				lifeRegeneration -= (int)itemScript.itemEffects [j].value;
				if (LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.CoinCollectBoost) {
				extraCoins -= itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.ResourceCollectBoost) {
				extraResources -= itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.ResourcesBusinessBoost) {
				extraBussines -= itemScript.itemEffects [j].value;
			}

			// Clears the flag outright, without checking other equipped items for the same effect.
			if (itemScript.itemEffects [j].type == ItemEffectType.Luck) {
				extraKey = false;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.DiscountRing) {
				discountRing = false;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.ExtraShuffle) {
				extraShuffle = false;
			}
			
			if (itemScript.itemEffects [j].type == ItemEffectType.ExtraSpecial) {
				extraSpecial = false;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.HighScoreMultiplier) {
				highScoreMultiplier -= (int)itemScript.itemEffects [j].value;
			}

			if (itemScript.itemEffects [j].type == ItemEffectType.Moves) {
				movesToAdd -= (int)itemScript.itemEffects [j].value;
			}

		}

		itemScript.equipped = false;
		// List.Remove drops the first entry equal to this reference; it does nothing if the ring
		// is not in the list.
		rings.Remove (itemScript);
		SaveEquipped ();
	}


	/// <summary>
	/// Swaps the armor: subtracts the current armor's effects, marks it unequipped, then marks the
	/// new armor equipped and adds its effects. Neither armor's stolen flag is consulted.
	/// </summary>
	public void EquipArmor (ItemScript itemScript)
	{
		for (int j = 0; j < armor.itemEffects.Count; j++) {

			if (armor.itemEffects [j].type == ItemEffectType.Armor) {
				totalArmor -= (int)armor.itemEffects [j].value;
			}

			if (armor.itemEffects [j].type == ItemEffectType.BaseDamage) {
				baseDamage -= (int)armor.itemEffects [j].value;
			}

			if (armor.itemEffects [j].type == ItemEffectType.BaseDamagePercent) {
				basePercentDamage -= armor.itemEffects [j].value;
			}

			if (armor.itemEffects [j].IsPureElementalDamage ()) {
				int index = ItemScript.IndexOfElement (armor.itemEffects [j].type);
				elementalDamage [index] -= (int)armor.itemEffects [j].value;
			}

			if (armor.itemEffects [j].IsPercentElementalDamage ()) {
				int index = ItemScript.IndexOfElement (armor.itemEffects [j].type);
				elementalPercentDamage [index] -= (int)armor.itemEffects [j].value;
			}

			if (armor.itemEffects [j].type == ItemEffectType.LifeCapacity) {
				extraLifeCapacity -= (int)armor.itemEffects [j].value;
				if (LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (armor.itemEffects [j].type == ItemEffectType.LifeRegeneration) {
				lifeRegeneration -= (int)armor.itemEffects [j].value;
				if (LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (armor.itemEffects [j].type == ItemEffectType.CoinCollectBoost) {
				extraCoins -= armor.itemEffects [j].value;
			}

			if (armor.itemEffects [j].type == ItemEffectType.ResourceCollectBoost) {
				extraResources -= armor.itemEffects [j].value;
			}

			if (armor.itemEffects [j].type == ItemEffectType.ResourcesBusinessBoost) {
				extraBussines -= armor.itemEffects [j].value;
			}

			if (armor.itemEffects [j].type == ItemEffectType.Luck) {
				extraKey = false;
			}

			if (armor.itemEffects [j].type == ItemEffectType.DiscountRing) {
				discountRing = false;
			}

			if (armor.itemEffects [j].type == ItemEffectType.ExtraShuffle) {
				extraShuffle = false;
			}
			
			if (armor.itemEffects [j].type == ItemEffectType.ExtraSpecial) {
				extraSpecial = false;
			}

			if (armor.itemEffects [j].type == ItemEffectType.HighScoreMultiplier) {
				highScoreMultiplier -= (int)armor.itemEffects [j].value;
			}

			if (armor.itemEffects [j].type == ItemEffectType.Moves) {
				movesToAdd -= (int)armor.itemEffects [j].value;
			}

		}

		// The old armor is cleared before the reassignment, which matters because armor.equipped
		// afterwards refers to the new item.
		armor.equipped = false;

		armor = itemScript;
		armor.equipped = true;

		// Adds the new armor's effects with the same per-type rules, casting HighScoreMultiplier
		// to int.
		for (int i = 0; i < armor.itemEffects.Count; i++) {
			if (armor.itemEffects [i].type == ItemEffectType.Armor) {
				totalArmor += (int)armor.itemEffects [i].value;
			}

			if (armor.itemEffects [i].type == ItemEffectType.BaseDamage) {
				baseDamage += (int)armor.itemEffects [i].value;
			}

			if (armor.itemEffects [i].type == ItemEffectType.BaseDamagePercent) {
				basePercentDamage += armor.itemEffects [i].value;
			}

			if (armor.itemEffects [i].IsPureElementalDamage ()) {
				int index = ItemScript.IndexOfElement (armor.itemEffects [i].type);
				elementalDamage [index] += (int)armor.itemEffects [i].value;
			}

			if (armor.itemEffects [i].IsPercentElementalDamage ()) {
				int index = ItemScript.IndexOfElement (armor.itemEffects [i].type);
				elementalPercentDamage [index] += (int)armor.itemEffects [i].value;
			}

			if (armor.itemEffects [i].type == ItemEffectType.LifeCapacity) {
				extraLifeCapacity += (int)armor.itemEffects [i].value;
				if (LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (armor.itemEffects [i].type == ItemEffectType.LifeRegeneration) {
				lifeRegeneration += (int)armor.itemEffects [i].value;
				if (LifeManager.activeObject != null) {
					LifeManager.activeObject.ReloadObjects ();
				}
			}

			if (armor.itemEffects [i].type == ItemEffectType.CoinCollectBoost) {
				extraCoins += armor.itemEffects [i].value;
			}

			if (armor.itemEffects [i].type == ItemEffectType.ResourceCollectBoost) {
				extraResources += armor.itemEffects [i].value;
			}

			if (armor.itemEffects [i].type == ItemEffectType.ResourcesBusinessBoost) {
				extraBussines += armor.itemEffects [i].value;
			}

			if (armor.itemEffects [i].type == ItemEffectType.Luck) {
				extraKey = true;
			}

			if (armor.itemEffects [i].type == ItemEffectType.DiscountRing) {
				discountRing = true;
			}

			if (armor.itemEffects [i].type == ItemEffectType.ExtraShuffle) {
				extraShuffle = true;
			}
			
			if (armor.itemEffects [i].type == ItemEffectType.ExtraSpecial) {
				extraSpecial = true;
			}

			if (armor.itemEffects [i].type == ItemEffectType.HighScoreMultiplier) {
				highScoreMultiplier += (int)armor.itemEffects [i].value;
			}

			if (armor.itemEffects [i].type == ItemEffectType.Moves) {
				movesToAdd += (int)armor.itemEffects [i].value;
			}

		}

		// Persists the list with the new armor in the second position.
		SaveEquipped ();

	}

	// endregion

	private void CheckForMultipleItems ()
	{
		// Rewrites the saved list so each name after the first appears once. For
		// "Weapon00#Armor00#Armor00", the check finds "#Armor00" on the third entry and the result
		// is "Weapon00#Armor00".
		string itemString = string.Empty;

		string[] items = PlayerPrefs.GetString ("EquippedItems").Split (new char[]{ '#' });

		for (int i = 0; i < items.Length; i++) {
			// The check looks for "#" plus the name, and the first name is written without a
			// leading '#'. A later repeat of the first name is therefore not matched by this test.
			if (!itemString.Contains ("#" + items [i])) {
				itemString += (i == 0 ? string.Empty : "#") + items [i];
			}
		}

		// Saved right away, so the read in Start that follows sees the cleaned list.
		PlayerPrefs.SetString ("EquippedItems", itemString);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Writes the slots as weapon#armor, then the pet if present, then each ring in list order.
	/// Start splits this string on '#' to rebuild the same state.
	/// </summary>
	private void SaveEquipped ()
	{
		string itemString = string.Empty;

		// Weapon and armor are always written first, so both must be non-null when this runs.
		itemString += weapon.itemName + "#" + armor.itemName;

		if (pet != null) {
			itemString += "#" + pet.itemName;
		}

		foreach (ItemScript item in rings) {
			itemString += "#" + item.itemName;
		}

		PlayerPrefs.SetString ("EquippedItems", itemString);
		PlayerPrefs.Save ();
	}
}
