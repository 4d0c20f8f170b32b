/*
 * Runs the character inventory screen, where a drag spins the character model and three card lists
 * show rings, weapons and armor from the shared armory. Awake builds the equipped models. Update
 * turns mouse drags into a rotation that slows down each frame, and routes Escape to the list, the
 * shop panel or the map. The currentCategory field records which card list is open, and the three
 * category methods read it to decide whether to open, close or swap lists. A card click goes
 * through ItemClick to equip, unequip, buy or open the coin shop, and each of those rebuilds the
 * affected cards and models.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterScreenScript : MonoBehaviour {

	/// <summary>
	/// True only while a drag that began in the allowed screen band is in progress; Update reads it
	/// to decide whether a held button rotates the model.
	/// </summary>
	private bool startRotation;
	/// <summary>
	/// World-space x of the pointer at the last drag sample, so each frame measures only the
	/// movement since the previous frame.
	/// </summary>
	private float startPX;
	/// <summary>
	/// Y rotation in degrees applied on the current frame; drags add to it and Update shrinks it
	/// until it drops to 0.1 or below.
	/// </summary>
	private float forceX;
	private float endPX;
	/// <summary>
	/// Multiplies world-space drag distance into degrees; with 10, a drag of 0.05 world units in
	/// one frame changes forceX by 0.5.
	/// </summary>
	public float speed = 10f;
	public GameObject shieldHolder;
	public GameObject helmetHolder;
	public GameObject swordHolder;
	public GameObject character;
	/// <summary>
	/// Each of the three card lists is a Transform whose children are item cards in armory order;
	/// its parent must carry the ScrollRect that the category methods point at the visible list.
	/// </summary>
	public Transform scorllContentRings; //ringSlotsParent;
	public Transform scorllContentWeapons;//weaponSlotsParent;
	public Transform scorllContentShields;//shieldSlotsParent;

	public GameObject inappHolder;
	public GameObject tranistion;
	/// <summary>
	/// Empty when no card list is open, otherwise "Rings", "Weapons" or "Shields"; the category
	/// methods use it to tell a second click on the same tab from a switch between tabs.
	/// </summary>
	private string currentCategory = string.Empty;
	
	// Use this for initialization
	void Awake () {
		// Records this scene as the previous one in a static field of the map script, before any
		// other screen reads it.
		MapSceneScript.previousScene = "CharacterScreen";
		// Passing 0 plays the opening sound and animation and builds the sword, helmet and shield
		// models together.
		PopulateInvertory(0);
	}
	
	// Update is called once per frame
	void Update () {
		//Mouse down
		if (Input.GetMouseButtonDown(0))
		{
			// A drag starts only in the middle band of the screen, between 20% and 80% of its
			// height, and only when the pointer is not over a UI element, so taps on cards and
			// buttons don't spin the model.
			if(Input.mousePosition.y > Screen.height* 0.2f && Input.mousePosition.y < Screen.height* 0.8f && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
				forceX = 0; // Cancel any ongoing rotation.
				//Rotation began
				startRotation = true;
				// The x position comes from the Camera on this same GameObject, so this script has
				// to sit on the scene camera.
				startPX = this.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition).x;
			}
		//Mouse up
		} else if (Input.GetMouseButtonUp(0)) {
			//Rotation ended
			startRotation = false;
			//Mouse hold
		} else if (Input.GetMouseButton(0) && startRotation) {
			// Each held frame converts the pointer to world x, subtracts the previous sample, and
			// adds the scaled change to the spin.
			endPX = this.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition).x;
			// The sign is inverted, so dragging right makes forceX smaller; a move of +0.05 with
			// speed 10 subtracts 0.5 degrees.
			forceX -= (endPX-startPX) * speed;
			// Moving the start point forward keeps each frame's delta incremental instead of
			// growing from where the drag began.
			startPX = endPX;
		}
		
		// Multiplying by 0.82 each frame makes the spin decay: a value of 1.0 falls to 0.82, then
		// to about 0.67, and drops to 0.1 or below after about 12 frames, when rotation stops.
		if (Mathf.Abs(forceX)>0.1f) {
			//This is the actual rotation.
			this.character.transform.Rotate(0.0f, forceX, 0.0f);
			//If this isn't set, the object rotates infinitely
			forceX = forceX * 0.82f;
		}

		// Escape backs out one layer at a time: an open card list closes first, then the shop
		// panel, and only then does the screen go back to the map.
		if(Input.GetKeyUp(KeyCode.Escape)){
			if(currentCategory!= string.Empty){
				// Closes the shared card panel through the MenuManager on the object named
				// "Canvas"; clearing the category afterwards lets the next tab click open a list
				// again.
				GameObject.Find("Canvas").GetComponent<MenuManager>().PlayStopAnimation(GameObject.Find("ScrollCardsWepons").Animator());
				currentCategory = string.Empty;
			}else
				if(inappHolder.activeSelf) 
					CloseInApp();
				else 
					ReturnToMap();
		}
	}

	/// <summary>
	/// Looks up a scene object by the given name and plays its AudioSource when sound is on; any
	/// exception, such as no object with that name, is caught and ignored, so no sound plays.
	/// </summary>
	public void PlaySound(string sound){
		try{
			if(SoundManager.SoundOn)
				GameObject.Find(sound).GetComponent<AudioSource>().Play();
		}catch{}
	}

	/// <summary>
	/// Only sets the animator flag; the panel's GameObject stays active.
	/// </summary>
	public void CloseInApp(){
		inappHolder.Animator().SetBool("IsOpen",false);
	}
	
	/// <summary>
	/// Activates the shop panel and fills its texts by walking a fixed child-index path, so
	/// reordering children in the panel hierarchy changes which text each line writes to.
	/// </summary>
	public void OpenInApp(){
		inappHolder.SetActive(true);
		inappHolder.transform.GetChild(1).GetChild (0).GetChild(0).Text().text = LanguageManager.shopText;
		inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild(6).GetChild(2).GetChild(0).Text().text = LanguageManager.freeCoinsText;
		inappHolder.transform.GetChild(1).GetChild (0).GetChild(1).GetChild (0).Text().text = LanguageManager.backText;
		inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild(2).GetChild(2).GetChild(0).Text().text = LanguageManager.mostPopularText;
		inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild (4).GetChild(2).GetChild(0).Text().text = LanguageManager.bestValueText;
		
		inappHolder.Animator().SetBool("IsOpen",true);
		// With discountRing false, the badge on the first pack is hidden and the amounts are left
		// as they were; with it true, the badge shows and each pack amount is written as 1.1 times
		// its base value, so 100 appears as 110.
		if(!PlayerScript.discountRing) { 
			inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild (0).GetChild(3).gameObject.SetActive(false);
		}else {
			inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild(0).GetChild(3).gameObject.SetActive(true);
			
			inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild(0).GetChild(1).Text().text = (GlobalVariables.smallCoinPack * 1.1f).ToString();
			inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild(1).GetChild(1).Text().text = (GlobalVariables.mediumCoinPack * 1.1f).ToString();
			inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild(2).GetChild(1).Text().text = (GlobalVariables.largeCoinPack * 1.1f).ToString();
			inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild(3).GetChild(1).Text().text = (GlobalVariables.megaCoinPack * 1.1f).ToString();
			inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild(4).GetChild(1).Text().text = (GlobalVariables.gigaCoinPack * 1.1f).ToString();
			inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild(5).GetChild(1).Text().text = (GlobalVariables.teraCoinPack * 1.1f).ToString();
		}
		// The second pack's extra label is shown, with the localized remove-ads text, only while
		// AdManager.removeAds is false.
		if(AdManager.removeAds) {
			inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild(1).GetChild(3).gameObject.SetActive(false);
		}else {
			inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild(1).GetChild (3).gameObject.SetActive(true);
			inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild(1).GetChild (3).GetChild(0).Text().text = LanguageManager.removeAdsText;
		}
		// Price strings are copied as they are from GlobalVariables; for the third and fifth packs
		// the price label sits at a different child index than for the others.
		inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild (0).GetChild(2).GetChild (0).Text().text = GlobalVariables.smallCoinPackPrice;
		inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild (1).GetChild(2).GetChild (0).Text().text = GlobalVariables.mediumCoinPackPrice;
		inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild (2).GetChild(3).GetChild (0).Text().text = GlobalVariables.largeCoinPackPrice;
		inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild (3).GetChild(2).GetChild (0).Text().text = GlobalVariables.megaCoinPackPrice;
		inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild (4).GetChild(3).GetChild (0).Text().text = GlobalVariables.gigaCoinPackPrice;
		inappHolder.transform.GetChild(1).GetChild (0).GetChild(3).GetChild (5).GetChild(2).GetChild (0).Text().text = GlobalVariables.teraCoinPackPrice;
	}
	
	/// <summary>
	/// Shows the transition overlay with localized loading text and starts its animation, then
	/// waits one second before loading so the animation can play.
	/// </summary>
	public void ReturnToMap(){
		tranistion.SetActive(true);
		tranistion.transform.GetChild(0).GetChild (2).GetChild(0).Text().text = LanguageManager.loadingText;
		tranistion.Animator().SetTrigger("CharachterBack");
		Invoke ("Load",1f);
	}
	/// <summary>
	/// Sets the flag on MapToCharacterScript before loading the scene, so that scene knows it is
	/// being entered on the way back from this screen.
	/// </summary>
	void Load(){
		MapToCharacterScript.otherWay = true;
		Application.LoadLevel("eMapToCharacter");
	}
	
	//Populate player inventory levels equip: 0 - 1 - 2 (all - sword - helmet and shield)
	public void PopulateInvertory(int toEquip) {
		// Mode 0 also plays the inventory-open sound and the open animation on the character's
		// great-grandparent.
		if(toEquip == 0) {
			PlaySound("openInvertorySound");
			(character.transform.parent.parent.parent).GetComponent<Animation>().Play("STANDInventoryOpen");
		}
		// The sword slot may be empty, so its old model is removed only if present; a stolen
		// weapon gets no new model, which leaves the slot empty.
		if(toEquip == 0 || toEquip == 1) {
			if(swordHolder.transform.childCount > 0)
				DestroyImmediate(swordHolder.transform.GetChild (0).gameObject);
			if(!PlayerScript.activeObject.weapon.stolen) {
				// The prefab is loaded from Resources by the weapon's item name and parented to
				// the holder with local position, rotation and scale reset, so it takes the
				// holder's placement.
				GameObject newItem = Instantiate(Resources.Load("Items/Weapons/" + PlayerScript.activeObject.weapon.itemName)) as GameObject;
				
				newItem.transform.parent = swordHolder.transform;
				newItem.transform.localPosition = Vector3.zero;
				newItem.transform.localRotation = Quaternion.identity;
				newItem.transform.localScale = Vector3.one;
			}
		}
		// Unlike the sword, the helmet and shield holders are expected to hold a model already,
		// because child 0 is destroyed without a check; the helmet prefab is the armor item name
		// plus "h" and the shield prefab is the plain name.
		if(toEquip == 0 || toEquip == 2) {
			DestroyImmediate(helmetHolder.transform.GetChild (0).gameObject);
			GameObject newItem = Instantiate(Resources.Load("Items/Armor/" + PlayerScript.activeObject.armor.itemName + "h")) as GameObject;
			
			newItem.transform.parent = helmetHolder.transform;
			newItem.transform.localPosition = Vector3.zero;
			newItem.transform.localRotation = Quaternion.identity;
			newItem.transform.localScale = Vector3.one;
			
			DestroyImmediate(shieldHolder.transform.GetChild (0).gameObject);
			newItem = Instantiate(Resources.Load("Items/Armor/" + PlayerScript.activeObject.armor.itemName)) as GameObject;
			
			newItem.transform.parent = shieldHolder.transform;
			newItem.transform.localPosition = Vector3.zero;
			newItem.transform.localRotation = Quaternion.identity;
			newItem.transform.localScale = Vector3.one;
		}
	}
	/// <summary>
	/// Invoke calls methods by name with no arguments, so this wrapper re-enters the ring method
	/// with skip left false after the close animation delay.
	/// </summary>
	private void PopulateInvertoryRings2() {
		PopulateInvertoryRings();
	}
	/// <summary>
	/// With skip true, the open, close and switch logic is bypassed and only the existing ring
	/// cards are refreshed, which is how the equip and buy paths update the list after a change.
	/// </summary>
	public void PopulateInvertoryRings(bool skip = false) {
		if(!skip){
			// When a list is already open, it is closed first; a click on the open ring tab simply
			// closes it, while a click coming from another tab reopens rings after 0.3 seconds,
			// when the category is empty again.
			if(currentCategory != string.Empty){
				GameObject.Find("Canvas").GetComponent<MenuManager>().PlayStopAnimation(GameObject.Find("ScrollCardsWepons").Animator());
				var prevCategory = currentCategory;
				currentCategory = string.Empty;
				if(prevCategory == "Rings")
					return;
				Invoke ("PopulateInvertoryRings2",0.3f);
				return;
			}else{
				GameObject.Find("Canvas").GetComponent<MenuManager>().PlayOpenAnimation(GameObject.Find("ScrollCardsWepons").Animator());
				scorllContentWeapons.gameObject.SetActive(false);
				scorllContentShields.gameObject.SetActive(false);
				scorllContentRings.gameObject.SetActive(true);
				
				// The three lists share one ScrollRect, so its content is swapped to the list
				// being shown.
				scorllContentRings.parent.GetComponent<ScrollRect>().content = scorllContentRings.GetComponent<RectTransform>();
				
				currentCategory = "Rings";
				
				PlaySound("clickSound");
			}
		}
		Transform panel = scorllContentRings;

		// Resets the scroll view to the same fixed position each time the ring list is filled.
		scorllContentRings.parent.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0.3f, 0.5f);

		int itemCount = 0;
		// Cards are matched to items by order: the nth ring in the armory's dictionary order fills
		// the nth child of the panel, so the panel needs at least as many cards as there are
		// rings.
		foreach(KeyValuePair<string, ItemScript> item in ArmoryScript.activeObject.items) {
			if(item.Value.itemType == ItemType.Ring) {
				Transform itemTrans = panel.GetChild(itemCount);

				// Clearing old listeners before adding one keeps repeated refreshes from stacking
				// several ItemClick calls on one button.
				itemTrans.GetChild(1).Button().onClick.RemoveAllListeners();
				// The key is copied to a local so each listener keeps the key from its own loop
				// pass.
				string captured = item.Key;
				itemTrans.GetChild(1).Button().onClick.AddListener(() => {ItemClick(captured);});

				// For a ring in 3 parts with 2 collected, "#" in the parts template becomes "2/3";
				// rings with one part leave this label as it was.
				if(item.Value.numberOfParts > 1)
					itemTrans.GetChild(5).Text().text = LanguageManager.partsText.Replace ("#", item.Value.collectedParts + "/" + item.Value.numberOfParts);

				// Hidden or stolen rings show the locked label, hide and disable the action
				// button, and show where the ring unlocks: three reward sources have their own
				// texts, and any other value has "_" turned into spaces and "Level" replaced by
				// the localized word, so "Level_5" becomes the localized level word followed by "
				// 5".
				if(item.Value.hidden || item.Value.stolen) {
					itemTrans.GetChild(2).GetChild(0).Image().enabled = false;
					itemTrans.GetChild(2).Text().enabled = true;
					itemTrans.GetChild(2).Text().text = LanguageManager.lockedText;
					itemTrans.GetChild(1).Button().enabled = false;
					itemTrans.GetChild(1).Image().enabled = false;
					itemTrans.GetChild(1).GetChild(0).Text().enabled = false;
					if(item.Value.unlocksAt == "DailyReward")
						itemTrans.GetChild(4).Text().text = LanguageManager.dailyRewardText;
					else if(item.Value.unlocksAt == "DailyEventReward")
						itemTrans.GetChild(4).Text().text = LanguageManager.dailyEventRewardText;
					else if(item.Value.unlocksAt == "WeeklyEventReward")
						itemTrans.GetChild(4).Text().text = LanguageManager.weeeklyEventRewardText;
					else
						itemTrans.GetChild(4).Text().text = item.Value.unlocksAt.Replace("_", " ").Replace ("Level", LanguageManager.levelText);
				}else if(!item.Value.unlocked) {
					// Unlocked-for-sale cards re-enable everything a locked state may have turned
					// off, because cards are reused between refreshes.
					itemTrans.GetChild(1).Button().enabled = true;
					itemTrans.GetChild(1).Image().enabled = true;
					itemTrans.GetChild(1).GetChild(0).Text().enabled = true;
					itemTrans.GetChild(4).Text().text = string.Empty;
					itemTrans.GetChild(3).Image().color = Color.white;
					itemTrans.GetChild(2).GetChild(0).Image().enabled = true;
					itemTrans.GetChild(2).Text().enabled = true;
					// The buy label and price are written only for a price of 0 or more; otherwise
					// those texts keep their earlier contents.
					if(item.Value.price >= 0) {
						itemTrans.GetChild(1).GetChild(0).Text().text = LanguageManager.buyText;
						itemTrans.GetChild(2).Text().text = item.Value.price.ToString();
					}
					// Builds one line per effect from the effect's text template with "#" replaced
					// by its value; TrimEnd drops the last newline.
					string effects = string.Empty;
					foreach(ItemEffect effect in item.Value.itemEffects)
						effects = effects + ItemScript.EffectText(effect.type).Replace ("#",effect.value.ToString()) + "\n";
					effects = effects.TrimEnd();
					itemTrans.GetChild(4).Text().text = effects;
				}else {
					itemTrans.GetChild(1).Button().enabled = true;
					itemTrans.GetChild(1).Image().enabled = true;
					itemTrans.GetChild(1).GetChild(0).Text().enabled = true;
					itemTrans.GetChild(3).Image().color = Color.white;
					itemTrans.GetChild(2).GetChild(0).Image().enabled = true;
					itemTrans.GetChild(2).Text().enabled = true;
					// Owned items show no price: the equipped or equip label is the only
					// difference between the two branches.
					if(item.Value.equipped) {
						itemTrans.GetChild(1).GetChild(0).Text().text = LanguageManager.equippedText;
						itemTrans.GetChild(2).GetChild(0).Image().enabled = false;
						itemTrans.GetChild(2).Text().enabled = false;
					}else {
						itemTrans.GetChild(1).GetChild(0).Text().text = LanguageManager.equipText;
						itemTrans.GetChild(2).GetChild(0).Image().enabled = false;
						itemTrans.GetChild(2).Text().enabled = false;
					}
					string effects = string.Empty;
					foreach(ItemEffect effect in item.Value.itemEffects)
						effects = effects + ItemScript.EffectText(effect.type).Replace ("#",effect.value.ToString()) + "\n";
					effects = effects.TrimEnd();
					itemTrans.GetChild(4).Text().text = effects;
				}
				// Increments only for rings, so other item types don't use up card slots.
				itemCount ++;
			}
		}
	}
	
	/// <summary>
	/// Parameterless entry point for Invoke after the list-switch delay, like the ring wrapper.
	/// </summary>
	private void PopulateInvertoryWeapons2() {
		PopulateInvertoryWeapons();
	}
	/// <summary>
	/// Follows the same open, close and switch logic as the ring method, but with the "Weapons"
	/// category and the weapon list.
	/// </summary>
	public void PopulateInvertoryWeapons(bool skip = false) {
		if(!skip){
			if(currentCategory != string.Empty){
				GameObject.Find("Canvas").GetComponent<MenuManager>().PlayStopAnimation(GameObject.Find("ScrollCardsWepons").Animator());
				var prevCategory = currentCategory;
				currentCategory = string.Empty;
				if(prevCategory == "Weapons")
					return;
				Invoke ("PopulateInvertoryWeapons2",0.3f);
				return;
			}else{
				GameObject.Find("Canvas").GetComponent<MenuManager>().PlayOpenAnimation(GameObject.Find("ScrollCardsWepons").Animator());
				scorllContentWeapons.gameObject.SetActive(true);
				scorllContentShields.gameObject.SetActive(false);
				scorllContentRings.gameObject.SetActive(false);
				
				scorllContentWeapons.parent.GetComponent<ScrollRect>().content = scorllContentWeapons.GetComponent<RectTransform>();
				
				currentCategory = "Weapons";
				
				PlaySound("clickSound");
			}
		}
		Transform panel = scorllContentWeapons;
		int itemCount = 0;
		
		// Weapons fill the cards the same way by order, but this list keeps its scroll position
		// and shows no parts counter.
		foreach(KeyValuePair<string, ItemScript> item in ArmoryScript.activeObject.items) {
			if(item.Value.itemType == ItemType.Weapon) {
				Transform itemTrans = panel.GetChild(itemCount);
				
				itemTrans.GetChild(1).Button().onClick.RemoveAllListeners();
				string captured = item.Key;
				itemTrans.GetChild(1).Button().onClick.AddListener(() => {ItemClick(captured);});
				
				// A stolen weapon shows the steal message on its price label and the locked text
				// in its description; a hidden one shows the locked label and where it unlocks,
				// without the reward-source cases that rings have.
				if(item.Value.hidden || item.Value.stolen) {
					itemTrans.GetChild(2).GetChild(0).Image().enabled = false;
					itemTrans.GetChild(2).Text().enabled = true;
					if(item.Value.stolen)
						itemTrans.GetChild(2).Text().text = LanguageManager.stealMessageText;
					else
						itemTrans.GetChild(2).Text().text = LanguageManager.lockedText;
					itemTrans.GetChild(1).Button().enabled = false;
					itemTrans.GetChild(1).Image().enabled = false;
					itemTrans.GetChild(1).GetChild(0).Text().enabled = false;
					if(item.Value.stolen)
						itemTrans.GetChild(4).Text().text = LanguageManager.lockedText;
					else
						itemTrans.GetChild(4).Text().text = item.Value.unlocksAt.Replace("_", " ").Replace ("Level", LanguageManager.levelText);
				}else if(!item.Value.unlocked) {
					itemTrans.GetChild(1).Button().enabled = true;
					itemTrans.GetChild(1).Image().enabled = true;
					itemTrans.GetChild(1).GetChild(0).Text().enabled = true;
					itemTrans.GetChild(4).Text().text = string.Empty;
					itemTrans.GetChild(3).Image().color = Color.white;
					itemTrans.GetChild(2).GetChild(0).Image().enabled = true;
					itemTrans.GetChild(2).Text().enabled = true;
					if(item.Value.price >= 0) {
						itemTrans.GetChild(1).GetChild(0).Text().text = LanguageManager.buyText;
						itemTrans.GetChild(2).Text().text = item.Value.price.ToString();
					}
					string effects = string.Empty;
					foreach(ItemEffect effect in item.Value.itemEffects)
						effects = effects + ItemScript.EffectText(effect.type).Replace ("#",effect.value.ToString()) + "\n";
					effects = effects.TrimEnd();
					itemTrans.GetChild(4).Text().text = effects;
				}else {
					itemTrans.GetChild(1).Button().enabled = true;
					itemTrans.GetChild(1).Image().enabled = true;
					itemTrans.GetChild(1).GetChild(0).Text().enabled = true;
					itemTrans.GetChild(3).Image().color = Color.white;
					itemTrans.GetChild(2).GetChild(0).Image().enabled = true;
					itemTrans.GetChild(2).Text().enabled = true;
					if(item.Value.equipped) {
						itemTrans.GetChild(1).GetChild(0).Text().text = LanguageManager.equippedText;
						itemTrans.GetChild(2).GetChild(0).Image().enabled = false;
						itemTrans.GetChild(2).Text().enabled = false;
					}else {
						itemTrans.GetChild(1).GetChild(0).Text().text = LanguageManager.equipText;
						itemTrans.GetChild(2).GetChild(0).Image().enabled = false;
						itemTrans.GetChild(2).Text().enabled = false;
					}
					string effects = string.Empty;
					foreach(ItemEffect effect in item.Value.itemEffects)
						effects = effects + ItemScript.EffectText(effect.type).Replace ("#",effect.value.ToString()) + "\n";
					effects = effects.TrimEnd();
					itemTrans.GetChild(4).Text().text = effects;
				}
				// Counts weapons only, keeping card n matched to the nth weapon.
				itemCount ++;
			}
		}
	}
	
	/// <summary>
	/// Parameterless entry point for Invoke after the list-switch delay, like the ring wrapper.
	/// </summary>
	private void PopulateInvertoryShields2() {
		PopulateInvertoryShields();
	}
	/// <summary>
	/// Same flow again for armor, under the "Shields" category and the shield list.
	/// </summary>
	public void PopulateInvertoryShields(bool skip = false) {
		if(!skip){
			if(currentCategory != string.Empty){
				GameObject.Find("Canvas").GetComponent<MenuManager>().PlayStopAnimation(GameObject.Find("ScrollCardsWepons").Animator());
				var prevCategory = currentCategory;
				currentCategory = string.Empty;
				if(prevCategory == "Shields")
					return;
				Invoke ("PopulateInvertoryShields2",0.3f);
				return;
			}else{
				GameObject.Find("Canvas").GetComponent<MenuManager>().PlayOpenAnimation(GameObject.Find("ScrollCardsWepons").Animator());
				scorllContentWeapons.gameObject.SetActive(false);
				scorllContentShields.gameObject.SetActive(true);
				scorllContentRings.gameObject.SetActive(false);
				
				scorllContentShields.parent.GetComponent<ScrollRect>().content = scorllContentShields.GetComponent<RectTransform>();
				
				currentCategory = "Shields";
				PlaySound("clickSound");
			}
		}
		Transform panel = scorllContentShields;
		int itemCount = 0;
		
		foreach(KeyValuePair<string, ItemScript> item in ArmoryScript.activeObject.items) {
			// Armor items fill the shield cards; hidden and stolen armor are treated the same way,
			// with the locked label and the unlock text.
			if(item.Value.itemType == ItemType.Armor) {
				Transform itemTrans = panel.GetChild(itemCount);
				
				itemTrans.GetChild(1).Button().onClick.RemoveAllListeners();
				string captured = item.Key;
				itemTrans.GetChild(1).Button().onClick.AddListener(() => {ItemClick(captured);});
				
				if(item.Value.hidden || item.Value.stolen) {
					itemTrans.GetChild(2).GetChild(0).Image().enabled = false;
					itemTrans.GetChild(2).Text().enabled = true;
					itemTrans.GetChild(2).Text().text = LanguageManager.lockedText;
					itemTrans.GetChild(1).Button().enabled = false;
					itemTrans.GetChild(1).Image().enabled = false;
					itemTrans.GetChild(1).GetChild(0).Text().enabled = false;
					itemTrans.GetChild(4).Text().text = item.Value.unlocksAt.Replace("_", " ").Replace ("Level", LanguageManager.levelText);
				}else if(!item.Value.unlocked) {
					itemTrans.GetChild(1).Button().enabled = true;
					itemTrans.GetChild(1).Image().enabled = true;
					itemTrans.GetChild(1).GetChild(0).Text().enabled = true;
					itemTrans.GetChild(4).Text().text = string.Empty;
					itemTrans.GetChild(3).Image().color = Color.white;
					itemTrans.GetChild(2).GetChild(0).Image().enabled = true;
					itemTrans.GetChild(2).Text().enabled = true;
					if(item.Value.price >= 0) {
						itemTrans.GetChild(1).GetChild(0).Text().text = LanguageManager.buyText;
						itemTrans.GetChild(2).Text().text = item.Value.price.ToString();
					}
					string effects = string.Empty;
					foreach(ItemEffect effect in item.Value.itemEffects)
						effects = effects + ItemScript.EffectText(effect.type).Replace ("#",effect.value.ToString()) + "\n";
					effects = effects.TrimEnd();
					itemTrans.GetChild(4).Text().text = effects;
				}else {
					itemTrans.GetChild(1).Button().enabled = true;
					itemTrans.GetChild(1).Image().enabled = true;
					itemTrans.GetChild(1).GetChild(0).Text().enabled = true;
					itemTrans.GetChild(3).Image().color = Color.white;
					itemTrans.GetChild(2).GetChild(0).Image().enabled = true;
					itemTrans.GetChild(2).Text().enabled = true;
					if(item.Value.equipped) {
						itemTrans.GetChild(1).GetChild(0).Text().text = LanguageManager.equippedText;
						itemTrans.GetChild(2).GetChild(0).Image().enabled = false;
						itemTrans.GetChild(2).Text().enabled = false;
					}else {
						itemTrans.GetChild(1).GetChild(0).Text().text = LanguageManager.equipText;
						itemTrans.GetChild(2).GetChild(0).Image().enabled = false;
						itemTrans.GetChild(2).Text().enabled = false;
					}
					string effects = string.Empty;
					foreach(ItemEffect effect in item.Value.itemEffects)
						effects = effects + ItemScript.EffectText(effect.type).Replace ("#",effect.value.ToString()) + "\n";
					effects = effects.TrimEnd();
					itemTrans.GetChild(4).Text().text = effects;
				}
				// Counts armor items only, keeping card n matched to the nth armor item.
				itemCount ++;
			}
		}
	}
	
	/// <summary>
	/// Dispatches a card click: an owned item not yet equipped is equipped, and an owned equipped
	/// item is unequipped only if it is a ring; an item not owned is bought if the coins cover its
	/// price, and otherwise the coin shop opens.
	/// </summary>
	public void ItemClick(string item) {
		if(ArmoryScript.activeObject.items[item].unlocked) {
			if(!ArmoryScript.activeObject.items[item].equipped) {
				EquipItem(item);
			}else {
				if(ArmoryScript.activeObject.items[item].itemType == ItemType.Ring)
					UnequipItem(item);
			}
		}else {
			// Only items priced above zero can be bought or open the shop; a click on an item not
			// owned with a price of 0 or less does nothing.
			if(ArmoryScript.activeObject.items[item].price > 0) {
			if(CoinsManager.Coins >= ArmoryScript.activeObject.items[item].price)
				BuyItem(item);
			else
				OpenInApp();
			}
		}
	}
	/// <summary>
	/// Each type updates the player, refreshes its card list with skip so no list opens or closes,
	/// and fires a character animation; weapons and armor also rebuild their 3D models, using mode
	/// 1 for the sword and mode 2 for the helmet and shield.
	/// </summary>
	public void EquipItem(string item) {
		if(ArmoryScript.activeObject.items[item].itemType == ItemType.Weapon) {
			PlayerScript.activeObject.EquipWeapon(ArmoryScript.activeObject.items[item]);
			PopulateInvertoryWeapons (true);
			character.Animator().SetTrigger("Weapon");
			PopulateInvertory(1);
		}else if(ArmoryScript.activeObject.items[item].itemType == ItemType.Armor) {
			PlayerScript.activeObject.EquipArmor(ArmoryScript.activeObject.items[item]);
			PopulateInvertoryShields(true);
			character.Animator().SetTrigger("Armor");
			PopulateInvertory(2);
		}else if(ArmoryScript.activeObject.items[item].itemType == ItemType.Ring) {
			// For rings the animation trigger is set before equipping, and no model is rebuilt.
			character.Animator().SetTrigger("Ring");
			PlayerScript.activeObject.EquipRing(ArmoryScript.activeObject.items[item]);
			PopulateInvertoryRings(true);
		}
	}
	/// <summary>
	/// Unequipping applies only to rings, matching ItemClick; for other types this method does
	/// nothing.
	/// </summary>
	public void UnequipItem(string item) {
		if(ArmoryScript.activeObject.items[item].itemType == ItemType.Ring) {
			PlayerScript.activeObject.UnequipRing(ArmoryScript.activeObject.items[item]);
			PopulateInvertoryRings(true);
		}
	}
	/// <summary>
	/// Coins are taken off before the armory records the purchase, and the item is then equipped
	/// straight away; equipping already refreshes the list, and the type checks below refresh it a
	/// second time.
	/// </summary>
	private void BuyItem(string item) {
		CoinsManager.activeObject.ReduceCoins(ArmoryScript.activeObject.items[item].price);
		ArmoryScript.activeObject.BuyItem(item);
		EquipItem(item);
		if(ArmoryScript.activeObject.items[item].itemType == ItemType.Ring) { 
			PopulateInvertoryRings(true);
		}
		if(ArmoryScript.activeObject.items[item].itemType == ItemType.Weapon) {
			PopulateInvertoryWeapons(true);
		}
		if(ArmoryScript.activeObject.items[item].itemType == ItemType.Armor) {
			PopulateInvertoryShields(true);
		}
		// Reports the spend to analytics as a negative amount, with the item key as the detail.
		AnalyticsManager.ResourcesEvent(-ArmoryScript.activeObject.items[item].price, "BuyItem", item);
	}
}
