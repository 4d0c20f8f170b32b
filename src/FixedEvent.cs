/*
 * Drives one map quest object tied to a level. Once Level_<levelWithB> has stars, Awake unlocks it
 * and registers a matching EventScript with EventManager. It keeps passedFixed_, unlockedFixed_
 * and stolenFixed_ flags in PlayerPrefs, keyed by levelWithB. Complete pays the reward, shows the
 * outcome text picked by the object's name and the player's choice, and removes the object's
 * events. With stealEvent set, the object runs a weapon-theft sequence through PlayerScript that
 * opens Gate_79 and Level_79_1, and it gives the weapon back once Level_79_12 has stars. The
 * static firstStart flag separates the first scene load of a session from later ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FixedEvent : MonoBehaviour
{

    public string rewardType;

    public int rewardNumber;

    /// <summary>
    /// Level number this quest is tied to. It builds both the level key Level_&lt;n&gt; and the
    /// PlayerPrefs keys, so two objects with the same value share saved state.
    /// </summary>
    public int levelWithB = 13;

    private bool passed;

    private bool unlocked;

    /// <summary>
    /// Static, so it is shared by every FixedEvent and kept across scene loads; it turns true in
    /// the first Start and stays true for the rest of the session.
    /// </summary>
    public static bool firstStart = false;

    private EventScript thisEvent;

    public bool stealEvent;

    /// <summary>
    /// Name of the weapon returned by RecoverWeapon, read later by SayThanks.
    /// </summary>
    private string weap;

	private void Awake(){
		passed = PlayerPrefs.GetInt ("passedFixed_" + levelWithB) == 0 ? false : true;

		// A passed quest disables its component, so Unity does not call its Start; Awake still
		// runs up to this point.
		if (passed) {
			this.enabled = false;
			return;
		}

		// Unlocking needs at least one star on Level_<levelWithB>.
		if (LevelsManager.activeObject.levelsList ["Level_" + levelWithB].starsNumber > 0)
        {
			unlocked = true;
			GetComponent<Collider> ().enabled = true;
            if (!stealEvent)
            {
                // The event is rebuilt when the unlock flag is not yet 1, and also on every Awake
                // before the session's first Start, so it is registered again on the first map
                // load of each session.
                if (PlayerPrefs.GetInt("unlockedFixed_" + levelWithB) != 1 || !firstStart)
                {
                    PlayerPrefs.SetInt("unlockedFixed_" + levelWithB, 1);
                    EventScript ev = new EventScript();

                    ev.activeObj = true;
                    if (!stealEvent)
                    {
                        ev.eventDescription = "strangePlaceMessageText";
                    }
                    else
                    {
                        ev.eventDescription = "stealMessageText";
                    }
                    ev.eventType = GameEventTypeEnum.Fixed;
                    ev.id = EventManager.activeObject.ReturnID();
                    // The id counter is advanced and saved only once firstStart is true; on the
                    // first load, the id from ReturnID is used without advancing it.
                    if (firstStart)
                    {
                        EventManager.eventID++;
                    }
                    PlayerPrefs.SetInt("eventID", EventManager.eventID);

                    ev.rewardType = rewardType;
                    ev.rewardNumber = rewardNumber;
                    ev.objectName = name;

                    thisEvent = ev;

                    if (EventManager.activeObject.activeEvents == null)
                    {
                        EventManager.activeObject.activeEvents = new List<EventScript>();
                    }
                    // EventScript does not override Equals, so Contains compares references, and a
                    // freshly built event is not found and gets added.
                    if (!EventManager.activeObject.activeEvents.Contains(ev))
                    {
                        EventManager.activeObject.AddEvent(thisEvent);
                        EventManager.activeObject.SaveEvents();
                    }
                    PlayerPrefs.Save();
                }
            }

			// A steal object that is unlocked, or whose theft has already happened, is moved onto
			// the object named Extra_Level_79_2#Portal and its sprite is hidden. GameObject.Find
			// returns null when no such active object exists.
			if ((PlayerPrefs.GetInt ("unlockedFixed_" + levelWithB) == 1 && stealEvent) || PlayerPrefs.GetInt("stolenFixed_" + levelWithB) == 1) {

				transform.position = GameObject.Find ("Extra_Level_79_2#Portal").transform.position;
                transform.SpriteRenderer().enabled = false;
			}

			if (stealEvent ) {


				// Stars on Level_79_12 end the theft: the quest is marked passed, the weapon is
				// recovered and the steal event is dropped from the active list.
				if (LevelsManager.activeObject.levelsList ["Level_79_12"].starsNumber > 0) {
					passed = true;
					PlayerPrefs.SetInt ("passedFixed_" + levelWithB, 1);

                    ReturnWeapon();


					// When Awake did not build the event on this load, it is looked up among the
					// active events by this object's name.
					if (thisEvent == null) {

						for (int i = 0; i < EventManager.activeObject.activeEvents.Count; i++) {
							if (EventManager.activeObject.activeEvents [i].objectName == name) {

								thisEvent = EventManager.activeObject.activeEvents [i];
								break;
							}
						}
					}

					// List.Remove with an event that is not in the list, or with null, just
					// returns false.
					EventManager.activeObject.activeEvents.Remove (thisEvent);

                    CheckRemove();

					EventManager.activeObject.SaveEvents();
				}
			}

			if (stealEvent) {
				// The stolen flag is written now, 1.2 seconds before StartStealing runs, so later
				// loads take the else branch.
				if (PlayerPrefs.GetInt ("stolenFixed_" + levelWithB) != 1) {
					Invoke ("StartStealing", 1.2f);
					PlayerPrefs.SetInt ("stolenFixed_" + levelWithB, 1);
				} else {
					// Vector3.back is (0, 0, -1), so subtracting it times 5 places the object 5
					// units further along z than the portal: a portal at z 0 puts it at z 5.
					transform.position = GameObject.Find ("Extra_Level_79_2#Portal").transform.position - Vector3.back * 5;


				}

			}
		}
	}

    /// <summary>
    /// Only the first active event with the steal description is tagged with the RemoveNow marker,
    /// and that marker is then handed to EventManager.RemoveEvent.
    /// </summary>
    private void CheckRemove() {
        for (int i = 0; i < EventManager.activeObject.activeEvents.Count; i++)
        {
            if (EventManager.activeObject.activeEvents[i].eventDescription == "stealMessageText")
            {
                EventManager.activeObject.activeEvents[i].whatsNeeded = "RemoveNow";
                EventManager.activeObject.RemoveEvent("RemoveNow");
                break;
            }
        }
    }

    /// <summary>
    /// Hides both child objects and the object's own sprite; DeactivateObject below hides only the
    /// children.
    /// </summary>
    private void TurnFairyOff()
    {
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(0).gameObject.SetActive(false);
        transform.SpriteRenderer().enabled = false;
    }
    private void DeactivateObject()
    {
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(0).gameObject.SetActive(false);
    }

    private void StartStealing() {

        PlayerScript.activeObject.StealWeapon();

        // The prefab name is read from PlayerScript.weapon after StealWeapon has run, and the
        // prefab is loaded from the Resources path Items/Weapons.
        GameObject go = Instantiate(Resources.Load("Items/Weapons/" + PlayerScript.activeObject.weapon.itemName)) as GameObject;

        string locName = LanguageManager.pixieStealText;
        GameObject.Find("Canvas").GetComponent<MenuManager>().ShowStealFixedEventResult(locName, go, rewardNumber);

		LevelsManager.activeObject.unlockedGates ["Gate_79"] = true;

		// Level_79_1 is opened with zero stars, written back into levelsList and saved through
		// SaveLevel.
		LevelInfo tempInfo = LevelsManager.activeObject.levelsList ["Level_79_1"];
		tempInfo.unlocked = true;
		tempInfo.starsNumber = 0;
		LevelsManager.activeObject.levelsList ["Level_79_1"] = tempInfo;
		LevelsManager.activeObject.SaveLevel (tempInfo);

        PlayerPrefs.SetInt("unlockedFixed_" + levelWithB, 1);
        // Awake schedules this method only in its steal branch, so stealEvent is true here and the
        // new event carries stealMessageText, which CheckRemove later looks for.
        EventScript ev = new EventScript();

        ev.activeObj = true;
        if (!stealEvent)
        {
            ev.eventDescription = "strangePlaceMessageText";
        }
        else
        {
            ev.eventDescription = "stealMessageText";
        }
        ev.eventType = GameEventTypeEnum.Fixed;
        ev.id = EventManager.activeObject.ReturnID();
        if (firstStart)
        {
            EventManager.eventID++;
        }
        PlayerPrefs.SetInt("eventID", EventManager.eventID);

        ev.rewardType = rewardType;
        ev.rewardNumber = rewardNumber;
        ev.objectName = name;

        thisEvent = ev;

        if (EventManager.activeObject.activeEvents == null)
        {
            EventManager.activeObject.activeEvents = new List<EventScript>();
        }
        if (!EventManager.activeObject.activeEvents.Contains(ev))
        {
            EventManager.activeObject.AddEvent(thisEvent);
            EventManager.activeObject.SaveEvents();
        }
        PlayerPrefs.Save();


        MapSceneScript.activeObject.SetQuests(string.Empty, true);

        // If Level_79_1 is in the scene, its SingleLevelInfo is enabled and SendMessage runs a
        // method named Start on every script of that object.
        GameObject lvl = GameObject.Find("Level_79_1");
        if (lvl != null)
        {
            lvl.GetComponent<SingleLevelInfo>().enabled = true;
            lvl.SendMessage("Start");
        }
	}

    void Start()
    {
        // Unlocked, unpassed quests enable the AsteriksAnimation on child 0 and their collider;
        // steal objects then have their collider turned off again.
        if (unlocked && !passed)
        {
            transform.GetChild(0).GetComponent<AsteriksAnimation>().enabled = true;
            GetComponent<Collider>().enabled = true;
        }

        if (stealEvent)
        {
            GetComponent<Collider>().enabled = false;
        }

        // Start runs after the Awake of every object in the loaded scene, so all FixedEvents of
        // the first scene see firstStart as false in their Awake.
        firstStart = true;

    }

    public void FinishedQuest()
    {
        // Only steal objects react here. The bottom map menu is hidden, and before the quest is
        // passed, StartFocusToLevel gets this object's name and the theft plays 1.5 seconds later.
        if (stealEvent)
        {

            GameObject.Find("Canvas").GetComponent<MenuManager>().ShowMenuMapBottom(false);

            if (!passed)
            {

                MapSceneScript.activeObject.StartFocusToLevel(gameObject.name);
                Invoke("Steal31", 1.5f);
            }
        }
    }

    private void Steal31()
    {
        // Plays this object's default Animation clip and takes the weapon from the player.
        GetComponent<Animation>().Play();
        PlayerScript.activeObject.StealWeapon();
    }

    void ReturnWeapon() {
        // RecoverWeapon's returned name is kept in weap for SayThanks, which runs 1.5 seconds
        // later.
        weap = PlayerScript.activeObject.RecoverWeapon();
        Invoke("SayThanks", 1.5f);
    }

    void SayThanks() {
        // An empty name falls back to the weapon the player holds now.
        if (weap == string.Empty)
        {
            weap = PlayerScript.activeObject.weapon.itemName;
        }

        GameObject go = Instantiate(Resources.Load("Items/Weapons/" + weap)) as GameObject;

        string locName = LanguageManager.stealResultText;
        GameObject.Find("Canvas").GetComponent<MenuManager>().ShowStealFixedEventResult(locName, go, rewardNumber);

        // Gate_79 is opened in LevelsManager's in-memory table.
        LevelsManager.activeObject.unlockedGates["Gate_79"] = true;

    }

    /// <summary>
    /// what is the player's choice: true selects the left result text and false the right one.
    /// </summary>
    public string Complete(bool what) {

        // If any step here throws, for example when there is no child 0, the steps after it are
        // skipped and the error is discarded, so passedFixed_ may stay unset.
        try
        {
            Destroy(transform.GetChild(0).gameObject);
            GetComponent<Collider>().enabled = false;
            PlayerPrefs.SetInt("passedFixed_" + levelWithB, 1);
        }
        catch { }

        Sprite sp = MapSceneScript.activeObject.breadSprite;

        sp = MapSceneScript.activeObject.ReturnSideRewardSprite(rewardType);

        if (rewardType == "Coins")
        {
            CoinsManager.activeObject.AddCoins(rewardNumber, false, false);

            string firstSource = "Event";
            // Analytics records the event description as the source when the event is known, and
            // "Event" otherwise.
            if (thisEvent != null)
            {
                firstSource = thisEvent.eventDescription;
            }

            AnalyticsManager.ResourcesEvent(rewardNumber, "Event", firstSource);

        }
        else if (rewardType == "Life")
        {
            // Positive amounts add that many lives. Zero or a negative amount goes to the else
            // branch and removes the absolute value, so -2 removes two lives and 0 removes none.
            if (rewardNumber > 0)
            {
                for (int ch = 0; ch < rewardNumber; ch++)
                {
                    LifeManager.activeObject.AddLife();
                }
            }
            else
            {
                for (int ch = 0; ch < -rewardNumber; ch++)
                {
                    LifeManager.activeObject.ReduceLife("fixEventKomplit");
                }
            }

        }
        else if (ResourcesManager.activeObject.IsResource(rewardType))
        {
            ResourcesManager.activeObject.AddResources(rewardType, rewardNumber);
        }


        string locName = ReturnFixedQuestTextResult(name, what);

        GameObject.Find("Canvas").GetComponent<MenuManager>().ShowFixedEventResult(locName, sp, rewardNumber);

        // Walking backwards lets matches be removed without skipping the next entry; every event
        // with this object's name is removed.
        for (int i = EventManager.activeObject.activeEvents.Count - 1; i >= 0; i--) {
            if (EventManager.activeObject.activeEvents[i].objectName == name) {
                thisEvent = EventManager.activeObject.activeEvents[i];

                EventManager.activeObject.activeEvents.Remove(thisEvent);
            }
        }
        EventManager.activeObject.SaveEvents();
        PlayerPrefs.Save();

        // thisEvent ends as the matching event with the lowest index. With no match it keeps its
        // earlier value, and if that value is null this line throws.
        return thisEvent.id;
    }



    /// <summary>
    /// Returns the quest text and its left and right choice texts at indexes 0, 1 and 2; any name
    /// without a case, Fixed_25 included, gets the bag set.
    /// </summary>
    public string[] ReturnFixedQuestText(string objName) {

        string[] temp = new string[3];
        temp[0] = LanguageManager.bagQuestText;
        temp[1] = LanguageManager.bagLeftQuestText;
        temp[2] = LanguageManager.bagRightQuestText;

        switch (objName)
        {
            case "Fixed_32":
                temp[0] = LanguageManager.wellQuestText;
                temp[1] = LanguageManager.wellLeftQuestText;
                temp[2] = LanguageManager.wellRightQuestText;
                break;

            case "Fixed_44":
                temp[0] = LanguageManager.infectionQuestText;
                temp[1] = LanguageManager.infectionLeftQuestText;
                temp[2] = LanguageManager.infectionRightQuestText;
                break;

            case "Fixed_47":
                temp[0] = LanguageManager.fishQuestText;
                temp[1] = LanguageManager.fishLeftQuestText;
                temp[2] = LanguageManager.fishRightQuestText;
                break;

            case "Fixed_52":
                temp[0] = LanguageManager.wagonQuestText;
                temp[1] = LanguageManager.wagonLeftQuestText;
                temp[2] = LanguageManager.wagonRightQuestText;
                break;

            case "Fixed_61":
                temp[0] = LanguageManager.riddleQuestText;
                temp[1] = LanguageManager.riddleLeftQuestText;
                temp[2] = LanguageManager.riddleRightQuestText;
                break;

            case "Fixed_70":
                temp[0] = LanguageManager.shroomsQuestText;
                temp[1] = LanguageManager.shroomsLeftQuestText;
                temp[2] = LanguageManager.shroomsRightQuestText;
                break;

            case "Fixed_75":
                temp[0] = LanguageManager.elfQuestText;
                temp[1] = LanguageManager.elfLeftQuestText;
                temp[2] = LanguageManager.elfRightQuestText;
                break;

            case "Fixed_80":
                temp[0] = LanguageManager.rainQuestText;
                temp[1] = LanguageManager.rainLeftQuestText;
                temp[2] = LanguageManager.rainRightQuestText;
                break;

            case "Fixed_89":
                temp[0] = LanguageManager.criptQuestText;
                temp[1] = LanguageManager.criptLeftQuestText;
                temp[2] = LanguageManager.criptRightQuestText;
                break;

            case "Fixed_102":
                temp[0] = LanguageManager.hairQuestText;
                temp[1] = LanguageManager.hairLeftQuestText;
                temp[2] = LanguageManager.hairRightQuestText;
                break;

            case "Fixed_111":
                temp[0] = LanguageManager.appleQuestText;
                temp[1] = LanguageManager.appleLeftQuestText;
                temp[2] = LanguageManager.appleRightQuestText;
                break;

            case "Fixed_121":
                temp[0] = LanguageManager.mineQuestText;
                temp[1] = LanguageManager.mineLeftQuestText;
                temp[2] = LanguageManager.mineRightQuestText;
                break;

            case "Fixed_129":
                temp[0] = LanguageManager.poolQuestText;
                temp[1] = LanguageManager.poolLeftQuestText;
                temp[2] = LanguageManager.poolRightQuestText;
                break;

            case "Fixed_139":
                temp[0] = LanguageManager.voiceQuestText;
                temp[1] = LanguageManager.voiceLeftQuestText;
                temp[2] = LanguageManager.voiceRightQuestText;
                break;

            case "Fixed_143":
                temp[0] = LanguageManager.trapQuestText;
                temp[1] = LanguageManager.trapLeftQuestText;
                temp[2] = LanguageManager.trapRightQuestText;
                break;

            case "Fixed_159":
                temp[0] = LanguageManager.sheepQuestText;
                temp[1] = LanguageManager.sheepLeftQuestText;
                temp[2] = LanguageManager.sheepRightQuestText;
                break;

            case "Fixed_166":
                temp[0] = LanguageManager.totemQuestText;
                temp[1] = LanguageManager.totemLeftQuestText;
                temp[2] = LanguageManager.totemRightQuestText;
                break;

            case "Fixed_174":
                temp[0] = LanguageManager.ocultistQuestText;
                temp[1] = LanguageManager.ocultistLeftQuestText;
                temp[2] = LanguageManager.ocultistRightQuestText;
                break;
        }
        return temp;
    }
 

    /// <summary>
    /// choise true returns the left result text and false the right one; Fixed_79 ignores the
    /// choice, and unknown names get the bag texts.
    /// </summary>
    string ReturnFixedQuestTextResult(string objName, bool choise){
        switch (objName) {
            case "Fixed_25":
                if (choise)
                    return LanguageManager.bagLeftResultQuestText;
                else
                    return LanguageManager.bagRightResultQuestText;

            case "Fixed_32":
                if (choise)
                    return LanguageManager.wellLeftResultQuestText;
                else
                    return LanguageManager.wellRightResultQuestText;

            case "Fixed_44":
                if (choise)
                    return LanguageManager.infectionLeftResultQuestText;
                else
                    return LanguageManager.infectionRightResultQuestText;

            case "Fixed_47":
                if (choise)
                    return LanguageManager.fishLeftResultQuestText;
                else
                    return LanguageManager.fishRightResultQuestText;

            case "Fixed_52":
                if (choise)
                    return LanguageManager.wagonLeftResultQuestText;
                else
                    return LanguageManager.wagonRightResultQuestText;

            case "Fixed_61":
                if (choise)
                    return LanguageManager.riddleLeftResultQuestText;
                else
                    return LanguageManager.riddleRightResultQuestText;

            case "Fixed_70":
                if (choise)
                    return LanguageManager.shroomsLeftResultQuestText;
                else
                    return LanguageManager.shroomsRightResultQuestText;

            case "Fixed_75":
                if (choise)
                    return LanguageManager.elfLeftResultQuestText;
                else
                    return LanguageManager.elfRightResultQuestText;

            case "Fixed_79":
                return LanguageManager.pixieStealText;

            case "Fixed_80":
                if (choise)
                    return LanguageManager.rainLeftResultQuestText;
                else
                    return LanguageManager.rainRightResultQuestText;

            case "Fixed_89":
                if (choise)
                    return LanguageManager.criptLeftResultQuestText;
                else
                    return LanguageManager.criptRightResultQuestText;

            case "Fixed_102":
                if (choise)
                    return LanguageManager.hairLeftResultQuestText;
                else
                    return LanguageManager.hairRightResultQuestText;

            case "Fixed_111":
                if (choise)
                    return LanguageManager.appleLeftResultQuestText;
                else
                    return LanguageManager.appleRightResultQuestText;

            case "Fixed_121":
                if (choise)
                    return LanguageManager.mineLeftResultQuestText;
                else
                    return LanguageManager.mineRightResultQuestText;

            case "Fixed_129":
                if (choise)
                    return LanguageManager.poolLeftResultQuestText;
                else
                    return LanguageManager.poolRightResultQuestText;

            case "Fixed_139":
                if (choise)
                    return LanguageManager.voiceLeftResultQuestText;
                else
                    return LanguageManager.voiceRightResultQuestText;

            case "Fixed_143":
                if (choise)
                    return LanguageManager.trapLeftResultQuestText;
                else
                    return LanguageManager.trapRightResultQuestText;

            case "Fixed_159":
                if (choise)
                    return LanguageManager.sheepLeftResultQuestText;
                else
                    return LanguageManager.sheepRightResultQuestText;

            case "Fixed_166":
                if (choise)
                    return LanguageManager.totemLeftResultQuestText;
                else
                    return LanguageManager.totemRightResultQuestText;

            case "Fixed_174":
                if (choise)
                    return LanguageManager.ocultistLeftResultQuestText;
                else
                    return LanguageManager.ocultistRightResultQuestText;

            default:
                if (choise) return LanguageManager.bagLeftResultQuestText;
                else return LanguageManager.bagRightResultQuestText;
        }
    }
}
