/*
 * Runs part of the map scene: it fills the quest log from the event manager's active events, pays
 * the daily reward, skips levels, places friend markers on levels and pays coins for incoming
 * social requests. Quest entries are built once per event and carry click handlers. Depending on
 * the quest, a handler opens a finish pop-up, focuses the camera on a gate, or opens a level
 * pop-up through ShowLevelPopUp. Several fields are shared between these paths: selectedLevel,
 * gateToOpen, the cave and oblivion flags, weekly, daily and the focus coroutine. Gift coins form
 * a chain: CloseRequest removes the shown request and schedules GetCoinsFromGifts, which shows the
 * next one.
 */
using UnityEngine;
using System.Collections.Generic;
using ArabicSupport;
using System.Linq;
using System;
using System.Runtime.InteropServices;

public partial class MapSceneScript : MonoBehaviour
{
	/// <summary>
	/// Level the pop-up and SkipLevel act on. ShowLevelPopUp and quest clicks set it, and SkipLevel
	/// clears it after recording progress.
	/// </summary>
	private string selectedLevel = string.Empty;

    public static string previousScene;

    private bool kingOfHillOpen;

	[HideInInspector]
	public bool focusOnLevel = true;
	public bool tutorialShowing;

	public GameObject questMarker;

	public List<string> unlockablePositions;

	public List<Sprite> unlockable;


	public GameObject[] hideBeforeBossLose;
	public GameObject minionsWithDog;
	public GameObject toZla;
	public Transform scorllContentRings;
	public Transform scorllContentWeapons;
	public Transform scorllContentShields;

	public Sprite[] gateCurrency;
	public GameObject shieldHolder;
	public GameObject helmetHolder;
	public GameObject swordHolder;
	public GameObject character;


	public Sprite[] topBackgroundSprites;

	private string toEnable = string.Empty;

	public Camera caveCamera;

	public Camera oblivionCamera;

	public static MapSceneScript activeObject;

	private Vector3 scaleSave;

	public GameObject poolHolder;

	public GameObject[] levelInfoPool;

	private GameObject clickedOn;

	public static bool zoomOutBool;

	private bool isSpeedStory;

	public GameObject[] turnOffIfStory;

	public GameObject[] storyHolder;

	public GameObject levelInfo;

	public Sprite[] typeOfGames;

	private bool landscape;

	public GameObject levelPopUp;

	public GameObject levelPopUpWeekly;

	public GameObject levelPopUpDaily;

	public GameObject levelPopUpDailyFinish;

	public GameObject levelPopUpWeeklyFinish;

	private AudioSource sheepSound;

	public static Rect viewRectHide;

	public static Rect viewRectShow;

	public GameObject inappHolder;

	public static bool moved;

	/// <summary>
	/// Pending gate key. OpenGateFromQuest sets it, and so do finished-quest clicks inside a cave
	/// ("WeeklyChestFinish" or "DailyChestFinish").
	/// </summary>
	private string gateToOpen;

	public GameObject flagPrefab;

	public Sprite[] starSprites;

	[HideInInspector]
	public bool storyActive;
	private string hill = string.Empty;



	private Vector3 firstClickCameraPosition;

	public GameObject caveHolder;

	public GameObject oblivionHolder;

	public ParticleSystem unlockLevelParticle;

	/// <summary>
	/// While this or insideOblivion is true, SetQuests hides the quest button, and clicking a
	/// finished quest completes its event.
	/// </summary>
	private bool insideCave;

	private bool insideOblivion;

	public GameObject endGameAnimation;
	private string fixedEvent = string.Empty;

	private GameObject buttonExitCave;

	private GameObject buttonZoom;

	private string openedChest = string.Empty;

	public static bool forSkip;

	public Sprite emptyFriendIcon;

	public Sprite mercIcon;
	public MenuManager canvasRef;
	public GameObject comingSoonBaner;
	[HideInInspector]
	public int targetFocusOnLevel;

	#region New.Quest.Variables
	public GameObject questPrefab;
	public GameObject QuestsListHolder;
	public GameObject ButtonQuest;
	public GameObject ButtonResources;
	public Sprite[] questEventSprites;
	#endregion
	public GameObject tutorialBlack;
	public GameObject tutorialScreen;

	bool showQuest;
	public static bool newQuest = false;

	/// <summary>
	/// Last weekly and daily events met by SetQuests. Quest click handlers compare ids with these
	/// to pick the finish pop-up to open.
	/// </summary>
	public EventScript weekly;
	public EventScript daily;

	/// <summary>
	/// Request shown in the coins pop-up. GetCoinsFromGifts sets it and CloseRequest removes it
	/// from the request manager.
	/// </summary>
	private Request activeReq;
	private bool paused;
	private bool gateScreen;
	private bool inAppOpen;
	private bool openRes;
	private bool clickContinueTutorial;
	private bool exitingCave;
	public GameObject levelTransition;
	public static int sheepNumber;
	private bool levelOpen;
	/// <summary>
	/// Handle to the running camera-focus coroutine, so that ShowLevelPopUp can stop it before
	/// starting another focus move.
	/// </summary>
	private Coroutine coroutine;
	private bool setMoved;
	private bool coinsToOpen;
	private bool isGate;
	private bool teleportOpen;
	private bool watchingVideo;

	public void FacebookLogin()
	{
		FaceBookManager.activeObject.Login ();
	}
	#region Skip.Level
	/// <summary>
	/// Stores progress values 1 and 1 for the selected level, clears the selection and loads scene
	/// index 1. forSkip is static, so it still holds after the scene load.
	/// </summary>
	public void SkipLevel(){
		LevelsManager.activeObject.SetProgress (selectedLevel, 1, 1);
		selectedLevel = string.Empty;
		forSkip = true;
		Application.LoadLevel (1);
	}
	#endregion
	#region New.Quest.System
	/// <summary>
	/// Maps an event type to a fixed slot 0 to 11 of questEventSprites, so the array needs at least
	/// twelve entries. Any other type falls back to breadSprite.
	/// </summary>
	Sprite EventTypeSprite(GameEventTypeEnum what){
		switch(what){
			case GameEventTypeEnum.Daily: return questEventSprites [0];
			case GameEventTypeEnum.Fixed: return questEventSprites [1];
			case GameEventTypeEnum.Holiday: return questEventSprites [2];
			case GameEventTypeEnum.RewardRemoval: return questEventSprites [3];
			case GameEventTypeEnum.SideDays: return questEventSprites [4];
			case GameEventTypeEnum.SideResources: return questEventSprites [5];
			case GameEventTypeEnum.SideSocial: return questEventSprites [6];
			case GameEventTypeEnum.SideStars: return questEventSprites [7];
			case GameEventTypeEnum.Weekly: return questEventSprites [8];
			case GameEventTypeEnum.Main: return questEventSprites [9];
			case GameEventTypeEnum.Weapon: return questEventSprites [10];
			case GameEventTypeEnum.Main2: return questEventSprites [11];
		}
		return breadSprite;
	}
	/// <summary>
	/// Maps a resource name to slot 0 to 12 of gateCurrency, so that array needs thirteen entries.
	/// "Main" returns null, which makes SetQuests hide the icon; an unknown name gets coinsSprite.
	/// </summary>
	Sprite EventNeededSprite(string what){
		switch (what) {
		case "Bread": return gateCurrency [0];
		case "Stone": return gateCurrency [1];
		case "Fish": return gateCurrency [2];
		case "Scroll": return gateCurrency [3];
		case "Wood": return gateCurrency [4];
		case "Iron": return gateCurrency [5];
		case "Crystal": return gateCurrency [6];
		case "Potion": return gateCurrency [7];
		case "Orb": return gateCurrency [8];
		case "Skull": return gateCurrency [9];
		case "Stuff": return gateCurrency [10];
		case "Star": return gateCurrency [11];
		case "Friends": return gateCurrency [12];
		case "Main": return null;
		}
		return coinsSprite;
	}

	/// <summary>
	/// The reward starts as daily1 and is replaced only for steps 2 to 7; for example step 4 pays
	/// daily4, while step 1 or any other value keeps daily1. The step is read before DailyCollected
	/// runs.
	/// </summary>
	public  void CollectDaily(){
		canvasRef.CloseMenuDaily();
		int reward = GlobalVariables.daily1;
		switch (DailyReward.activeObject.dailyStep) {
		case 2:	reward = GlobalVariables.daily2; break;
		case 3:	reward = GlobalVariables.daily3; break;
		case 4:	reward = GlobalVariables.daily4; break;
		case 5:	reward = GlobalVariables.daily5; break;
		case 6:	reward = GlobalVariables.daily6; break;
		case 7:	reward = GlobalVariables.daily7; break;
		}

		DailyReward.activeObject.DailyCollected ();

		AnalyticsManager.CustomEvent ("DailyReward :DailyStep" + DailyReward.activeObject.dailyReady);
		// The ring path is chosen by the reward's value, not the step, and only while the
		// ShuffleRing key is absent. Saving the key makes every later day-7 collection pay coins
		// instead.
		if (reward == GlobalVariables.daily7 && !PlayerPrefs.HasKey ("ShuffleRing")) {
			ArmoryScript.activeObject.BuyItem ("ShuffleRing");
			PlayerPrefs.SetInt ("ShuffleRing", 1);
			PlayerPrefs.Save ();
			PlayerScript.activeObject.EquipRing (ArmoryScript.activeObject.items ["ShuffleRing"]);
		} else {
			CoinsManager.activeObject.AddCoins (reward, false, false);
			AnalyticsManager.ResourcesEvent (reward, "Reward", "Daily");
		}
	}

	public void ShowDaily(){
		canvasRef.ShowMenuDaily ();
	}

	/// <summary>
	/// Stops the attention animation that SetQuests starts on the quest button when a quest is new.
	/// </summary>
	public void ClickedQuests(){
		ButtonQuest.transform.GetChild (0).GetComponent<Animation> ().Stop ();
	}
	/// <summary>
	/// clearStuff is an event id whose entry is removed; an empty string removes nothing. Then each
	/// active event without an entry gets a new one, while entries already listed keep the text
	/// they were built with.
	/// </summary>
	public void SetQuests(string clearStuff, bool newQuest){
		// Sets the quest log title through a fixed hierarchy path, so the list holder must sit
		// three levels below the panel whose first child holds the title.
		QuestsListHolder.transform.parent.parent.parent.GetChild (0).GetChild (1).Text().text = LanguageManager.questLogText;
		if (newQuest) {
			ButtonQuest.transform.GetChild (0).GetComponent<Animation> ().Play ();
		}


		if (clearStuff != string.Empty && QuestsListHolder != null) {
			// Counts down from childCount and uses index i-1. Only the last matching entry is
			// destroyed. Destroy takes effect at the end of the frame, so the entry still counts
			// in the duplicate check below during this call.
			for(int i = QuestsListHolder.transform.childCount; i > 0; i--){
				if(QuestsListHolder.transform.GetChild(i-1).gameObject.GetComponent<EventHolder>().quest.id == clearStuff){
					Destroy(QuestsListHolder.transform.GetChild(i-1).gameObject);
					break;
				}
			}
		}
		if (EventManager.activeObject.activeEvents != null) {
			if (EventManager.activeObject.activeEvents.Count > 0) {
				showQuest = true;
				bool check = false;
				foreach (EventScript item in EventManager.activeObject.activeEvents) {
					GameObject temp = null;

					// Main2 quests are left out of the log once Level_189 has at least one star.
					if (item.eventType == GameEventTypeEnum.Main2) {
						if (LevelsManager.activeObject.levelsList ["Level_189"].starsNumber > 0) {
							continue;
						}
					}
					check = false;
					// Matches by event id against the entries already in the list, which keeps one
					// entry per event across repeated calls.
					for (int i = QuestsListHolder.transform.childCount; i > 0; i--) {
						if (QuestsListHolder.transform.GetChild (i - 1).gameObject.GetComponent<EventHolder> ().quest.id == item.id) {
							check = true;
							break;
						}
					}
					if (check) {
						continue;
					}

					temp = Instantiate (questPrefab);

					// Only daily and weekly quests show the countdown in child 5. It ends duration
					// seconds after startedAt; for example, a duration of 86400 ends one day after
					// the start.
					if (item.eventType == GameEventTypeEnum.Daily || item.eventType == GameEventTypeEnum.Weekly) {
						temp.transform.GetChild (5).Text().enabled = true;
						temp.transform.GetChild (5).GetComponent<CountDownScript> ().enabled = true;
						temp.transform.GetChild (5).GetComponent<CountDownScript> ().ends = item.startedAt.AddSeconds (item.duration);
						if (item.eventType == GameEventTypeEnum.Weekly) {
							weekly = item;
						} else {
							daily = item;
						}
					}
					// One-step quests hide the counter. Other quests show progress over total; for
					// example 3 and 10 show "3/10", and the bar below fills to 0.3.
					if (item.numberToComplete == 1) {
						temp.transform.GetChild (1).Text().enabled = false;
					} else {
						temp.transform.GetChild (1).Text().text = item.progress + "/" + item.numberToComplete;
					}
					// The float casts keep this from being an integer division, which would give 0
					// until the quest is complete.
					temp.transform.GetChild (0).Image().fillAmount = (float)item.progress / (float)item.numberToComplete;
					// The description is split on '|': part 0 is passed as the text, and part 1,
					// when present, as a name. For example, "A|B" gives "A" and "B", while "A"
					// gives "A" and an empty name.
					string[] checkEventMessage = item.eventDescription.Split( '|');
					string eventName = string.Empty;
					if(checkEventMessage.Length > 1){
						eventName = checkEventMessage [1];
					}
					temp.transform.GetChild (2).Text().text = LanguageManager.CreateQuestText(checkEventMessage [0],eventName);
					temp.transform.GetChild (3).Image().sprite = EventTypeSprite (item.eventType);
					// Fixed quests hide the resource icon. Other quests also hide it when the
					// lookup returns null, as it does for "Main".
					if (item.eventType != GameEventTypeEnum.Fixed) {
						temp.transform.GetChild (4).Image().sprite = EventNeededSprite (item.whatsNeeded);
					} else {
						temp.transform.GetChild (4).Image().enabled = false;
					}
					if (temp.transform.GetChild (4).Image().sprite == null) {
						temp.transform.GetChild (4).Image().enabled = false;
					}

					temp.transform.SetParent (QuestsListHolder.transform);
					temp.transform.localScale = Vector3.one;
					temp.GetComponent<EventHolder> ().quest = item;
					// The object name is turned into a scene object name by replacing "=$=" with
					// '#'.
					string checkName = item.objectName;
					if (checkName.Contains ("=$=")) {
						checkName = checkName.Replace ("=$=", "#");
					}

					// Chest quests inside a cave or portal point to the extra-level object
					// instead. For example, "Level_45_3" becomes "Extra_Level_45#Cave", using the
					// second '_' part. Three cave chests map to fixed names, and the oblivion
					// check runs last, so "#Portal" wins if both checks match.
					if (checkName.Contains ("Chest")) {
						if (IsInsideCave (item.whatsNeeded)) {
							if (item.whatsNeeded == "Level_90_10") {
								checkName = "Extra_Level_90_5#Cave";
							} else if (item.whatsNeeded == "Level_66_9") {
								checkName = "Extra_Level_66_2#Cave";
							} else if (item.whatsNeeded == "Level_131_10") {
								checkName = "Extra_Level_131_3#Cave";
							} else {
								checkName = "Extra_Level_" + item.whatsNeeded.Split ('_') [1] + "#Cave";
							}
						}
						if (IsInsideOblivion (item.whatsNeeded)) {
							checkName = "Extra_Level_" + item.whatsNeeded.Split ('_') [1] + "#Portal";
						}

					}
					temp.GetComponent<EventHolder> ().locationName = checkName;
					// GameObject.Find returns null when no active object has this name. The click
					// handler uses that null to spot cave and portal targets that can't be reached
					// from here.
					temp.GetComponent<EventHolder> ().mapLocationRef = GameObject.Find (checkName);
					// The delegate captures this entry's item, temp and checkName, so each entry
					// reacts to its own quest.
					temp.Button ().onClick.AddListener (delegate {
						// A finished quest never moves the camera. The weekly and daily events are
						// matched by id. Outside a cave the finish info opens; inside a cave the
						// pop-up and gate key are set. Inside a cave or oblivion, the event is
						// completed on this click.
						if (item.isFinished) {
							if (weekly != null) {
								if (weekly.id == item.id) {
									if (!insideCave) {
										PopulateLevelInfoWeeklyFinish ();
									} else if (insideCave && !PlayerPrefs.HasKey ("WeeklyChestFinishQuest")) {
										canvasRef.ShowMenuWeeklyFinish ();
									} else {
										gateToOpen = "WeeklyChestFinish";
										levelPopUpWeeklyFinish.SetActive (true);
										canvasRef.ShowMenuWeeklyFinish ();
									}
								}
							}
							if (daily != null) {
								if (daily.id == item.id) {
									if (!insideCave) {
										PopulateLevelInfoDailyFinish ();
									} else {
										gateToOpen = "DailyChestFinish";
										levelPopUpDailyFinish.SetActive (true);

										canvasRef.ShowMenuDailyFinish ();
									}
								}
							}
							if (insideCave || insideOblivion) {
								EventManager.activeObject.CompleateEvent (item);
							}

							return;
						}
						// For a cave or portal target not found on the map, the listed quest types
						// on the main map look for a gate named whatsNeeded. Its cost is paid in
						// stars or in its resource. The first gate the player can afford is
						// focused when more than 80 units away and then checked with true; if none
						// is affordable, nothing happens.
						if ((checkName.Contains ("Cave") || checkName.Contains ("Oblivion")) && temp.GetComponent<EventHolder> ().mapLocationRef == null) {
							if ((item.eventType == GameEventTypeEnum.Daily
							     || item.eventType == GameEventTypeEnum.Weekly
							     || item.eventType == GameEventTypeEnum.SideDays
							     || item.eventType == GameEventTypeEnum.SideResources
							     || item.eventType == GameEventTypeEnum.SideSocial
							     || item.eventType == GameEventTypeEnum.SideStars
							     || item.eventType == GameEventTypeEnum.Holiday) && !insideCave && !insideOblivion) {
								foreach (Transform gate in GameObject.Find ("Extra_Levels_Gates").transform) {
									if (gate.name == item.whatsNeeded) {
										int currency = 0;
										if (!gate.GetComponent<GateScript> ().IsNeedStarts) {
											currency = ResourcesManager.activeObject.ResourceNumber (gate.GetComponent<GateScript> ().craneType);
										} else {
											currency = LevelsManager.totalStars;
										}
										if (currency >= gate.GetComponent<GateScript> ().currencyNeeded) {
											if ((gate.position - Camera.main.transform.position).magnitude > 80) {
												coroutine = StartCoroutine (FocusCameraOnObject (gate.position));
											}
											gate.GetComponent<GateScript> ().CheckGate (true);
											break;
										}
									}
								}
							}
							return;
						}
						// Main, weapon and fixed quests focus the camera on their level when it is
						// more than 80 units away. They close any open pop-up, hide the quest
						// button, close the current menu and open the level through
						// ShowLevelPopUp.
						if (item.eventType == GameEventTypeEnum.Main ||
							item.eventType == GameEventTypeEnum.Main2 ||
							item.eventType == GameEventTypeEnum.Weapon ||
							item.eventType == GameEventTypeEnum.Fixed
						) {
							if ((temp.GetComponent<EventHolder> ().mapLocationRef.transform.position - Camera.main.transform.position).magnitude > 80) {
								coroutine = StartCoroutine (FocusCameraOnObject (temp.GetComponent<EventHolder> ().mapLocationRef.transform.position));
							}
							levelsIDs q = LevelsManager.activeObject.levelsList [temp.GetComponent<EventHolder> ().mapLocationRef.name];
							if (q != null) {
								string thisLevelName = q.levelName;
								int thisLevelType = q.typeNumber;
								if (levelPopUp.activeSelf) {
									ReturnCameraBack ();
								}
								selectedLevel = thisLevelName;
								ButtonQuest.SetActive (false);
								canvasRef.CloseMenu (canvasRef.CurrentMenu);

								StartCoroutine (ShowLevelPopUp (temp.GetComponent<EventHolder> ().mapLocationRef, thisLevelName, thisLevelType));
							} else if ((int)item.eventType == 5) {
								targetFocusOnLevel = int.Parse (temp.transform.parent.parent.name.Split ('_') [1]);
								StartFocusToLevel ("Level_" + targetFocusOnLevel);
							}
						}
					});
					// The button shows as soon as one entry is added. The cave and oblivion checks
					// below run last, so they hide it in every case.
					ButtonQuest.SetActive (true);
				}

			} else {
				ButtonQuest.SetActive(false);
			}
		} else {
			ButtonQuest.SetActive(false);
		}
		if(insideCave){
			ButtonQuest.SetActive(false);
		}
		if(insideOblivion){
			ButtonQuest.SetActive(false);
		}
	}
	#endregion

	//Opens the level pop-up of a quest's level as a click on the level does (Update in Assets/Scripts/MapSceneScript.cs).
	//levelType is the level's mission type (levelsIDs.typeNumber); the pop-up reads the level's table itself.
	System.Collections.IEnumerator ShowLevelPopUp(GameObject mapLocation, string levelName, int levelType){
		// With no lives left, the buy-life menu opens instead, and no camera move or pop-up
		// happens.
		if (LifeManager.lifeLeft <= 0) {
			canvasRef.ShowMenuBuyLife (watchingVideo);
			yield break;
		}
		GetComponent<Animation> ().Play ("CameraLevelOpen");
		if (coroutine != null) {
			StopCoroutine (coroutine);
		}
		// Any earlier focus move is stopped first, so two coroutines don't move the camera at
		// once.
		coroutine = StartCoroutine (FocusCameraOnObject (mapLocation.transform.position));
		firstClickCameraPosition = transform.position;
		selectedLevel = levelName;
		MyNamespace.InGameManager.backgroundType = (int)mapLocation.GetComponent<SingleLevelInfo> ().levelType;
		PlaySound ("openLevelSound");
		canvasRef.ShowMenuLevelPopUp ();
		levelOpen = true;
		// The pop-up menu is shown first, and its info is filled in 0.1 seconds later.
		yield return new WaitForSeconds (0.1f);
		PopulateLevelInfo ();
	}

	//Opens map gate gateNumber as the gate pop-up's open button does (OpenGate: paid in stars or resources).
	public void OpenGateFromQuest(string gateNumber){
		gateToOpen = gateNumber;
		isGate = true;
		OpenGate (false);
	}

	/// <summary>
	/// For each friend, finds "Level_" plus their last level. A FriendForLevel marker is added only
	/// while that level has fewer than three children. The marker is offset by its sibling index:
	/// index 1 puts it at x 0, and index 2 at x 0.6. Any exception is logged and ends the loop,
	/// skipping the remaining friends.
	/// </summary>
	private void PlaceFriends(){
		try{
		Debug.Log ("PlaceFriends");
		if (App42Manager.Instance != null && App42Manager.Instance.InUsage) {
			Debug.Log ("PlaceFriends1");
			if (App42Manager.Instance.FriendsList != null) {
				Debug.Log ("PlaceFriends2# "+ App42Manager.Instance.FriendsList.Count);
				foreach (GameUser item in App42Manager.Instance.FriendsList) {
					Debug.Log ("PlaceFriends3   " + item.friendLastLevel);
					if (GameObject.Find ("Level_" + item.friendLastLevel) != null && GameObject.Find ("Level_" + item.friendLastLevel).transform.childCount < 3) {
						GameObject friendHero = Instantiate (Resources.Load ("FriendForLevel")) as GameObject;
						friendHero.transform.parent = GameObject.Find ("Level_" + item.friendLastLevel).transform;
						friendHero.transform.GetChild (0).GetChild (0).TextMesh().text = item.name;
						if (item.sprite != null) {
							friendHero.transform.GetChild (0).GetChild (1).SpriteRenderer().sprite = item.sprite;
						}
						friendHero.transform.localPosition = new Vector3 (-0.6f + (friendHero.transform.GetSiblingIndex () * 0.6f), 1, 0f);
					}
					Debug.Log ("PlaceFriends3");
				}
			}
		}
		}catch{
			Debug.Log("Erorr Placing Friends!");
		}
	}
	#region Sprites
	public Sprite breadSprite;
	public Sprite stoneSprite;
	public Sprite fishSprite;
	public Sprite scrollSprite;
	public Sprite woodSprite;
	public Sprite ironSprite;
	public Sprite crystalSprite;
	public Sprite potionSprite;
	public Sprite orbSprite;
	public Sprite skullSprite;
	public Sprite coinsSprite;
	public Sprite itemSprite;
	public Sprite lifeSprite;
	public Sprite sheepTexture;
	public Sprite defaultUserSprite;
	#endregion

	/// <summary>
	/// Takes one incoming request. A Gift pays 5 to 14 coins, because the upper bound is exclusive
	/// for ints, and is accepted. AskForHelp pays 10 to 49 coins and is shown without calling
	/// AcceptGift. Any non-null request is logged to analytics, with a reward of 0 for other types.
	/// </summary>
	private void GetCoinsFromGifts(){
		Debug.Log("Start Incoming!");

		int reward = 0;
		if (RequestManager.activeObject == null) {
			Debug.Log ("activeObject null");
			return;
		}
		if (RequestManager.activeObject.IncomingRequestList == null) {
			Debug.Log ("IncomingRequestList null");
			return;
		}
		Request temp1 = RequestManager.activeObject.GetIncomingGift();
		if (temp1 != null) {
			if (temp1.typeOfRequest == RequestType.Gift) {
				Debug.Log ("IncomingRequestList call");
				reward = UnityEngine.Random.RandomRange (5, 15);
				CoinsManager.activeObject.AddCoins (reward, false, false);
				activeReq = temp1;
				RequestManager.activeObject.AcceptGift (activeReq);
				canvasRef.NewCoins (activeReq,reward);
			} else if (temp1.typeOfRequest == RequestType.AskForHelp) {
				reward = UnityEngine.Random.RandomRange (10, 50);
				CoinsManager.activeObject.AddCoins (reward, false, false);
				activeReq = temp1;
				canvasRef.NewCoins (activeReq,reward);
			}
			AnalyticsManager.ResourcesEvent(reward,"SocialReward","Gift");
		}
	}
	#region Coins.Add
	/// <summary>
	/// Removes the shown request and closes the pop-up, then calls GetCoinsFromGifts by name after
	/// 0.6 seconds. The chain goes on until no incoming gift is left, and renaming that method
	/// breaks the Invoke without a compile error.
	/// </summary>
	public void CloseRequest(){
		Debug.Log ("IncomingRequestList call close");
		RequestManager.activeObject.RemoveRequest (activeReq);

		canvasRef.CloseCoins ();
		Invoke ("GetCoinsFromGifts", .6f);
	}

}
#endregion
