/*
 * Keeps the game's active events (daily, weekly, side, weapon, main and others) in one persistent
 * singleton and stores them in PlayerPrefs. "activeEvents" holds the event ids joined by '#', and
 * each "event"+id key holds one event's ToString text, which Awake and ReloadObjects split back
 * into fields. Awake restores the list and drops expired or already passed events. It then makes
 * sure a Main or Main2 event exists and creates weekly and daily level events when their timers
 * run out. Completing an event grants its reward, appends "#event<id>@" to "compleadedEvents" so
 * loaders skip that id, and resaves the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MyNamespace;
using UnityEngine.UI;
using System.Linq;

public class EventManager : MonoBehaviour {


	/// <summary>
	/// Singleton set in Awake; AddEvent and the EventScript overload of CompleateEvent work on this
	/// instance's list.
	/// </summary>
	public static EventManager activeObject;
	[HideInInspector]
	public List<EventScript> activeEvents;

	/// <summary>
	/// Running counter read from and written back to the "eventID" key each time an event is
	/// created; the ids given to events come from ReturnID, not from this value.
	/// </summary>
	public static int eventID = 0;

	/// <summary>
	/// Pool for the weekly event's whatsNeeded, one picked at random per weekly event.
	/// </summary>
	string[] weaklyMonsters = { "EnemyRat Rogue", "EnemyRat Skirmisher", "EnemyRat Iron Clad" };

	/// <summary>
	/// Level numbers last chosen by the weekly and daily generators, each passed to the other so
	/// the two events avoid the same level; kept only in memory, so they are 0 until a generator
	/// runs in this session.
	/// </summary>
	private int weeklyPlay;
	private int dailyPlay;


	/// <summary>
	/// Runs when the app is paused (status true) and schedules both event notifications only while
	/// no weekly timer exists and Level_19 has at least one star.
	/// </summary>
	void OnApplicationPause(bool status)
	{
		if (status) {

			if (!PlayerPrefs.HasKey ("WeeklyEventStart")) {
				if (LevelsManager.activeObject.levelsList ["Level_19"].starsNumber >= 1) {
					NotificationManager.activeObject.SendNotification(LanguageManager.dailyEventText, 60, GlobalVariables.dailyNotificationID);
					NotificationManager.activeObject.SendNotification(LanguageManager.weeklyEventReadyText, 65, GlobalVariables.weeklyNotificationID);
				}
			}

		}
	}



	static Dictionary<string, int> qn;

	/// <summary>
	/// Maps a reward type to its localized name; any other type, including "Life", yields an empty
	/// string, so the "#" in youGotText is replaced by nothing.
	/// </summary>
	string TranslateRewardText(string text)
	{

		switch (text) {
		case "Bread":
			return LanguageManager.breadText;
		case "Stone":
			return LanguageManager.stoneText;
		case "Fish":
			return LanguageManager.fishText;
		case "Scroll":
			return LanguageManager.scrollText;
		case "Wood":
			return LanguageManager.woodText;
		case "Iron":
			return LanguageManager.ironText;
		case "Crystal":
			return LanguageManager.crystalText;
		case "Potion":
			return LanguageManager.potionText;
		case "Orb":
			return LanguageManager.orbText;
		case "Skull":
			return LanguageManager.skullText;
		case "Coins":
			return LanguageManager.coinsText;
		default:
			return string.Empty;
		}
	}
	/// <summary>
	/// Grants the event's reward, shows the result on the Canvas menu, removes the event, records
	/// it as completed and resaves; the string overload does the same without the UI step.
	/// </summary>
	public void CompleateEvent(EventScript evnt)
	{
		Sprite evtSprite = MapSceneScript.activeObject.breadSprite;

		evtSprite = MapSceneScript.activeObject.ReturnSideRewardSprite (evnt.rewardType);

		if (evnt.rewardType == "Coins") {
							//ADD THE REWARD
			CoinsManager.activeObject.AddCoins(evnt.rewardNumber, false, false);
			AnalyticsManager.ResourcesEvent(evnt.rewardNumber, "Event", evnt.eventDescription);

		} else  if (evnt.rewardType == "Life") {

			// Positive rewardNumber adds that many lives, negative removes them, e.g. -2 calls
			// ReduceLife twice; 0 changes nothing.
			if (evnt.rewardNumber > 0) {
				for (int i = 0; i < evnt.rewardNumber; i++) {
					LifeManager.activeObject.AddLife ();
				}
			} else {
				for (int i= 0; i < -evnt.rewardNumber; i++) {
					LifeManager.activeObject.ReduceLife("finishEventManager");
				}
			}
		
		} else if (ResourcesManager.activeObject.IsResource (evnt.rewardType)) {
			ResourcesManager.activeObject.AddResources (evnt.rewardType, evnt.rewardNumber);
		}

		string translatedType = TranslateRewardText (evnt.rewardType);
		// For Coins with rewardNumber 50, "#" becomes coinsText and "$" becomes "50".
		string translatedResult = LanguageManager.youGotText.Replace ("#", translatedType).Replace ("$", evnt.rewardNumber.ToString ());

		// Needs a GameObject named "Canvas" carrying a MenuManager in the loaded scene.
		GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowFixedEventResult (translatedResult, evtSprite, evnt.rewardNumber);

		string evntID = evnt.id;

		activeObject.activeEvents.Remove (evnt);

		// Loaders skip any id whose "event"+id+"@" appears in this string, even if the id is still
		// listed.
		string newCompleatedEvents = PlayerPrefs.GetString ("compleadedEvents");
		newCompleatedEvents += "#event" + evnt.id + "@";

		PlayerPrefs.SetString ("compleadedEvents", newCompleatedEvents);

		activeObject.SaveEvents ();

		MapSceneScript.activeObject.SetQuests (evntID, false);
	}

	/// <summary>
	/// Returns the smallest positive integer not among the ids saved in "activeEvents", e.g. saved
	/// "1#2#4" returns "3". It reads PlayerPrefs, not the in-memory list, so a new event must be
	/// saved before the next call or two events can get the same id.
	/// </summary>
	internal string ReturnID()
	{
		int i = 1;
		string[] events = PlayerPrefs.GetString ("activeEvents").Split('#');
		bool again = true;
		while (again) {
			again = false;
			for (int j = 0; j < events.Length; j++) {
				if (events [j] == i.ToString ()) {
					i++;
					again = true;
					break;
				}
			}
		}

		Debug.Log ("NUMBER RETURNED : " + i);

		return i.ToString ();
	}

	/// <summary>
	/// Removes the last event whose whatsNeeded equals the text; with no match Remove(null) changes
	/// nothing, and the list is still resaved.
	/// </summary>
	public void RemoveEvent(string evntTxt)
	{
		EventScript eventToRemove = null;

		foreach (EventScript evnt in activeEvents) {
			if (evnt.whatsNeeded == evntTxt) {
				eventToRemove = evnt;
			}
		}

		activeEvents.Remove (eventToRemove);
		SaveEvents ();
	}

	/// <summary>
	/// Finds the last event whose whatsNeeded equals the text and grants its reward like the other
	/// overload, but shows no result; with no match nothing happens. Here the list is saved before
	/// the completion marker is appended.
	/// </summary>
	public void CompleateEvent(string evntTxt)
	{
		EventScript eventToRemove = null;

		foreach (EventScript evnt in activeEvents) {
			if (evnt.whatsNeeded == evntTxt) {
				eventToRemove = evnt;
			}
		}


		if (eventToRemove != null) {

			if (eventToRemove.rewardType == "Coins") {
				CoinsManager.activeObject.AddCoins (eventToRemove.rewardNumber, false, false);
				AnalyticsManager.ResourcesEvent (eventToRemove.rewardNumber, "Event", eventToRemove.eventDescription);

			} else  if (eventToRemove.rewardType == "Life") {

				if (eventToRemove.rewardNumber > 0) {
					for (int i = 0; i < eventToRemove.rewardNumber; i++) {
						LifeManager.activeObject.AddLife ();
					}
				} else {
					for (int i= 0; i < -eventToRemove.rewardNumber; i++) {
						LifeManager.activeObject.ReduceLife("finishEcvewnrmanager");
					}
				}

			} else if (ResourcesManager.activeObject.IsResource (eventToRemove.rewardType)) {
				ResourcesManager.activeObject.AddResources (eventToRemove.rewardType, eventToRemove.rewardNumber);
			}


			activeEvents.Remove (eventToRemove);
			SaveEvents ();

			string newCompleatedEvents = PlayerPrefs.GetString ("compleadedEvents");
			newCompleatedEvents += "#event" + eventToRemove.id + "@";

			PlayerPrefs.SetString ("compleadedEvents", newCompleatedEvents);

			MapSceneScript.activeObject.SetQuests (eventToRemove.id, false);
		}
	}

	// A level of the list at random: not the level last loaded nor the other event's level, while the list holds another.
	int PickLevel (List<int> levels, int otherEventLevel)
	{
		List<int> free = levels.FindAll (l => InGameManager.LoadLevel != "Level_" + l && l != otherEventLevel);
		// Falls back to the whole list when every entry is excluded, e.g. levels {5} with Level_5
		// last loaded still returns 5.
		if (free.Count == 0) {
			free = levels;
		}
		return free [UnityEngine.Random.Range (0, free.Count)];
	}

	/// <summary>
	/// Only runs once Level_19 has a star. The 7-day timer is stored as ticks and restarted before
	/// the check for an existing weekly event, so an existing weekly event still restarts the
	/// timer.
	/// </summary>
	public void GenerateWeeklyEvent()
	{

		if (LevelsManager.activeObject != null) {
			if (LevelsManager.activeObject.levelsList ["Level_19"].starsNumber < 1) {
				return;
			}
		}

		bool createEvent = false;

		DateTime dt;
		if (PlayerPrefs.HasKey ("WeeklyEventStart")) {
			dt = new DateTime (long.Parse (PlayerPrefs.GetString ("WeeklyEventStart")));

			if (dt.AddDays (7) < DateTime.Now) {
				dt = DateTime.Now;
				createEvent = true;
				PlayerPrefs.SetString ("WeeklyEventStart", dt.Ticks.ToString ());
			}
		} else {
			dt = DateTime.Now;
			createEvent = true;
			PlayerPrefs.SetString ("WeeklyEventStart", dt.Ticks.ToString ());
		}

		if (createEvent) {

			if (this.activeEvents == null) {
				this.activeEvents = new List<EventScript> ();
			}

			foreach (EventScript e in this.activeEvents) {
				if (e.eventType == GameEventTypeEnum.Weekly) {
					return;
				}
			}

			int playThisLevel = 1;



			List<int> oneStarLevels = new List<int>();
			List<int> twoStarLevels = new List<int>();

			// Scans levels from 1 to lockedLevel-2 and stops at the first missing key or the first
			// level whose moreStars is false; e.g. lockedLevel 10 checks levels 1 to 8 at most.
			for (int i = 1; i < GlobalVariables.lockedLevel - 1; i++) {
				string key = "Level_" + i;

				if (!LevelsManager.activeObject.levelsList.ContainsKey (key)) {
					break;
				}

				if (!LevelsManager.activeObject.levelsList [key].moreStars) {
					break;
				}

				if (LevelsManager.activeObject.levelsList [key].starsNumber == 1) {
					oneStarLevels.Add (i);
				} 

				if (LevelsManager.activeObject.levelsList [key].starsNumber == 2) {
					twoStarLevels.Add (i);
				}
			}

			// One-star levels take priority over two-star levels; the other event's level and the
			// last loaded level are avoided when possible.
			if (oneStarLevels.Count > 0) {
				playThisLevel = PickLevel (oneStarLevels, dailyPlay);

			}else if (twoStarLevels.Count > 0) {
				playThisLevel = PickLevel (twoStarLevels, dailyPlay);
			} else {
				LevelInfo currentLevel;

				// Fallback draws from 1 to lockedLevel until it hits a level with at least one
				// star that is neither the last loaded level nor the daily event's level.
				do {
					playThisLevel = UnityEngine.Random.Range (0, GlobalVariables.lockedLevel) + 1;
					currentLevel = LevelsManager.activeObject.levelsList ["Level_" + playThisLevel];

				} while (currentLevel.starsNumber == 0 || InGameManager.LoadLevel == "Level_" + playThisLevel || playThisLevel == dailyPlay);
			}

			weeklyPlay = playThisLevel;

			EventScript newEvent = new EventScript ();
			newEvent.activeObj = true;
			newEvent.passed = false;
			newEvent.eventType = GameEventTypeEnum.Weekly;
			newEvent.objectName = "Level_" + playThisLevel;
			// The id comes from ReturnID; the counter is bumped and saved separately.
			newEvent.id = ReturnID (); eventID++;
			PlayerPrefs.SetInt ("eventID", eventID);
			PlayerPrefs.Save ();
			newEvent.numberToComplete = 1;
			newEvent.progress = 0;
			newEvent.startedAt = DateTime.Now;
			// Duration is in seconds, 604800 for seven days; loaders keep the event while
			// startedAt plus this is still in the future.
			newEvent.duration = 60 * 60 * 24 * 7;
			newEvent.rewardType = "Coins";
			newEvent.rewardNumber = 250;

			newEvent.eventDescription = "defeatEnemyAtLevelText|" + playThisLevel.ToString ();
			// CompleateEvent(string) matches on whatsNeeded, so this monster name is what
			// completes the weekly event.
			newEvent.whatsNeeded = weaklyMonsters [UnityEngine.Random.Range (0, weaklyMonsters.Length)];

			// AddEvent ignores it if an event with the same description and objectName is already
			// active, and otherwise saves.
			AddEvent (newEvent);

			SaveEvents ();
		}
	}

	/// <summary>
	/// Adds to the singleton's list unless the same object, or one with equal eventDescription and
	/// objectName, is there; the duplicate scan reads this instance's list, which is the same list
	/// when this is activeObject.
	/// </summary>
	public void AddEvent(EventScript evnt)
	{
		if (activeObject.activeEvents == null) {
			activeObject.activeEvents = new List<EventScript> ();
		}

		if (!activeObject.activeEvents.Contains (evnt)) {
			foreach (EventScript someEvent in activeEvents) {
				if (someEvent.eventDescription == evnt.eventDescription && someEvent.objectName == evnt.objectName) {
					return;
				}
			}
			activeObject.activeEvents.Add (evnt);
			activeObject.SaveEvents ();
		}
	}

	/// <summary>
	/// Same flow as the weekly generator with a one-day timer, a 50-coin reward and weeklyPlay as
	/// the level to avoid. The gate only returns when Level_20's starsNumber is below 0.
	/// </summary>
	public void GenerateDailyEvent()
	{
		
		if (LevelsManager.activeObject != null) {
			if (LevelsManager.activeObject.levelsList ["Level_20"].starsNumber < 0) {
				return;
			}
		}
		bool createEvent = false;

		DateTime dt;
		if (PlayerPrefs.HasKey ("DailyEventStart")) {
			dt = new DateTime (long.Parse (PlayerPrefs.GetString ("DailyEventStart")));

			if (dt.AddDays (1) < DateTime.Now) {
				dt = DateTime.Now;
				createEvent = true;
				PlayerPrefs.SetString ("DailyEventStart", dt.Ticks.ToString ());
			}
		} else {
			dt = DateTime.Now;
			createEvent = true;
			PlayerPrefs.SetString ("DailyEventStart", dt.Ticks.ToString ());
		}



		if (createEvent) {
			if (this.activeEvents == null) {
				this.activeEvents = new List<EventScript> ();
			}

			foreach (EventScript e in this.activeEvents) {
				if (e.eventType == GameEventTypeEnum.Daily) {
					return;
				}
			}

			int playThisLevel = 1;

			List<int> oneStarLevels = new List<int>();
			List<int> twoStarLevels = new List<int>();

			for (int i = 1; i < GlobalVariables.lockedLevel - 1; i++) {
				string key = "Level_" + i;

				if (!LevelsManager.activeObject.levelsList.ContainsKey (key)) {
					break;
				}

				if (!LevelsManager.activeObject.levelsList [key].moreStars) {
					break;
				}

				if (LevelsManager.activeObject.levelsList [key].starsNumber == 1) {
					oneStarLevels.Add (i);
				} 

				if (LevelsManager.activeObject.levelsList [key].starsNumber == 2) {
					twoStarLevels.Add (i);
				}
			}

			if (oneStarLevels.Count > 0) {
				playThisLevel = PickLevel (oneStarLevels, weeklyPlay);

			}else if (twoStarLevels.Count > 0) {
				playThisLevel = PickLevel (twoStarLevels, weeklyPlay);
			} else {
				LevelInfo currentLevel;

				do {
					// Fallback draws from 1 to totalMainLevels and accepts any level whose
					// starsNumber is not -1.
					playThisLevel = UnityEngine.Random.Range (0, GlobalVariables.totalMainLevels) + 1;
					currentLevel = LevelsManager.activeObject.levelsList ["Level_" + playThisLevel];

				} while (currentLevel.starsNumber == -1 || InGameManager.LoadLevel == "Level_" + playThisLevel || playThisLevel == weeklyPlay);
			}

			dailyPlay = playThisLevel;

			EventScript newEvent = new EventScript ();
			newEvent.activeObj = true;
			newEvent.passed = false;
			newEvent.eventType = GameEventTypeEnum.Daily;
			newEvent.objectName = "Level_" + playThisLevel;
			newEvent.id = ReturnID (); eventID++;
			PlayerPrefs.SetInt ("eventID", eventID);
			PlayerPrefs.Save ();
			newEvent.numberToComplete = 1;
			newEvent.progress = 0;
			newEvent.startedAt = DateTime.Now;
			newEvent.duration = 60 * 60 * 24;
			newEvent.rewardType = "Coins";
			newEvent.rewardNumber = 50;

			newEvent.eventDescription = "passLevelText|" + playThisLevel.ToString ();
			// The level key itself is the completion target, so finishing that level completes the
			// daily event.
			newEvent.whatsNeeded = "Level_" + playThisLevel;

			// Added directly, without AddEvent's duplicate check; the save below persists it.
			this.activeEvents.Add (newEvent);

			SaveEvents ();
		}



	}

	/// <summary>
	/// Writes each event under "event"+id and the ids joined by '#', e.g. ids 1 and 3 give "1#3".
	/// With a null list nothing is written, so the previous "activeEvents" stays.
	/// </summary>
	public void SaveEvents()
	{
		string evntString = string.Empty;
		if (this.activeEvents != null) {
			for (int i = 0; i < this.activeEvents.Count; i++) {


				evntString += this.activeEvents [i].id;

				if (this.activeEvents.Count > (i + 1)) {
					evntString += "#";
				}
				string savedEvent = this.activeEvents [i].ToString ();

				PlayerPrefs.SetString ("event" + this.activeEvents [i].id, savedEvent);

			}

			PlayerPrefs.SetString ("activeEvents", evntString);
		}
	}


	/// <summary>
	/// Rebuilds the list from PlayerPrefs like Awake, but every event type goes through the same
	/// passed-reward and expiry checks.
	/// </summary>
	public void ReloadObjects()
	{
		eventID = PlayerPrefs.GetInt ("eventID");

		if (PlayerPrefs.HasKey ("activeEvents")) {
			bool save = false;

			this.activeEvents = new List<EventScript> ();

			string compleated = PlayerPrefs.GetString ("compleadedEvents");

			string[] evnts = PlayerPrefs.GetString ("activeEvents").Split ('#');
			foreach (string evnt in evnts) {
				if (evnt != string.Empty && !compleated.Contains ("event" + evnt + "@") && PlayerPrefs.HasKey ("event" + evnt)) {
					// Fields in order: activeObj, passed, type, numberToComplete, progress,
					// startedAt ticks, duration seconds, rewardType, rewardNumber,
					// eventDescription, whatsNeeded, objectName.
					string[] splittedEvent = PlayerPrefs.GetString ("event" + evnt).Split ('#');

					EventScript evntNew = new EventScript();
					evntNew.activeObj = bool.Parse(splittedEvent[0]);
					evntNew.passed = bool.Parse(splittedEvent[1]);
					evntNew.eventType = EventScript.EventTypeFromString(splittedEvent[2]);
					evntNew.id = evnt;
					evntNew.numberToComplete = int.Parse(splittedEvent[3]);
					evntNew.progress = int.Parse(splittedEvent[4]);
					evntNew.startedAt = new DateTime(long.Parse(splittedEvent[5]));
					evntNew.duration = int.Parse(splittedEvent[6]);
					evntNew.rewardType = splittedEvent[7];
					evntNew.rewardNumber = int.Parse(splittedEvent[8]);
					evntNew.eventDescription = splittedEvent[9];
					evntNew.whatsNeeded = splittedEvent[10];
					evntNew.objectName = splittedEvent[11];

					// A whatsNeeded found in passedSideReward marks "passed"+objectName and drops
					// the event. A duration of 0 never expires. If the lookup throws, the catch
					// repeats only the expiry test.
					try {
						if (LevelsManager.activeObject.passedSideReward.Contains (evntNew.whatsNeeded)) {
							save = true;

							PlayerPrefs.SetInt ("passed" + evntNew.objectName, 1);
						}else if (evntNew.startedAt.AddSeconds (evntNew.duration) > DateTime.Now || evntNew.duration == 0) {
							AddEvent (evntNew);
						} else {
							save = true;
						}
					} catch {
						if (evntNew.startedAt.AddSeconds (evntNew.duration) > DateTime.Now || evntNew.duration == 0) {
							AddEvent (evntNew);
						} else {
							save = true;
						}
					}

				}
			}

			// Resaves only when an event was dropped, so the stored id list stops naming it.
			if (save) {
				SaveEvents ();
			}
		} else {
			this.activeEvents = null;
		}
		// Completed events are already out of the saved list, so their markers are cleared once
		// loading ends.
		PlayerPrefs.DeleteKey ("compleadedEvents");
	}

	/// <summary>
	/// Sets the singleton, keeps the object across scene loads and restores events with per-type
	/// rules. It then ensures a main-story event, generates weekly and daily events and sets story
	/// flags; any exception is logged and the rest of the block is skipped.
	/// </summary>
	void Awake () {
		try {
			if (!PlayerPrefs.HasKey ("firstStart")) {
				PlayerPrefs.SetString ("firstStart", DateTime.Now.Ticks.ToString ());
			}

			name = GetType().ToString ();
			activeObject = this;
			DontDestroyOnLoad (gameObject);

			eventID = PlayerPrefs.GetInt ("eventID");

			string compleated = PlayerPrefs.GetString ("compleadedEvents");

			if (PlayerPrefs.HasKey ("activeEvents")) {
				bool save = false;

				this.activeEvents = new List<EventScript> ();

				string[] evnts = PlayerPrefs.GetString ("activeEvents").Split ('#');
				// mainEvent is set when any Main or Main2 event loads; main2Finished is set only
				// when a Main event loads.
				bool mainEvent = false;
				bool main2Finished = false;

				foreach (string evnt in evnts) {
					if (evnt != string.Empty && !compleated.Contains ("event" + evnt + "@") && PlayerPrefs.HasKey ("event" + evnt)) {
						try {
							

						string[] splittedEvent = PlayerPrefs.GetString ("event" + evnt).Split ('#');


						EventScript evntNew = new EventScript ();
						evntNew.activeObj = bool.Parse (splittedEvent [0]);
						evntNew.passed = bool.Parse (splittedEvent [1]);
						evntNew.eventType = EventScript.EventTypeFromString (splittedEvent [2]);

						if (evntNew.eventType == GameEventTypeEnum.Main || evntNew.eventType == GameEventTypeEnum.Main2) {
							mainEvent = true;
							if (evntNew.eventType == GameEventTypeEnum.Main) {
								main2Finished = true;
							}
						}

						evntNew.id = evnt;
						evntNew.numberToComplete = int.Parse (splittedEvent [3]);
						evntNew.progress = int.Parse (splittedEvent [4]);
						evntNew.startedAt = new DateTime (long.Parse (splittedEvent [5]));
						evntNew.duration = int.Parse (splittedEvent [6]);
						evntNew.rewardType = splittedEvent [7];
						evntNew.rewardNumber = int.Parse (splittedEvent [8]);
						evntNew.eventDescription = splittedEvent [9];
						evntNew.whatsNeeded = splittedEvent [10];
						evntNew.objectName = splittedEvent [11];

						// May set "passed"+objectName, which the Side check below reads in the
						// same pass; errors here are ignored.
						try {
							if (LevelsManager.activeObject.passedSideReward.Contains (evntNew.whatsNeeded)) {
								save = true;

								PlayerPrefs.SetInt ("passed" + evntNew.objectName, 1);
							}
						} catch {
							
						}

						if (evntNew.eventType == GameEventTypeEnum.Weapon) {
							if (ArmoryScript.activeObject.items ["Weapon01"].unlocked) {
								save = true;
							} else {
								AddEvent (evntNew);
							}
						}

						if (evntNew.eventType == GameEventTypeEnum.Side) {

							if (PlayerPrefs.GetInt ("passed" + evntNew.objectName) == 1) {
								save = true;
							} else {
								AddEvent (evntNew);
							}

						
						}else if (evntNew.eventType == GameEventTypeEnum.Daily || evntNew.eventType == GameEventTypeEnum.Weekly) {

							// Daily and weekly events are kept only until startedAt plus duration
							// seconds; a duration of 0 never expires.
							if (evntNew.startedAt.AddSeconds (evntNew.duration) > DateTime.Now || evntNew.duration == 0) {
								AddEvent (evntNew);
							} else {

								save = true;
							}

						} else {
							AddEvent (evntNew);
						}
						} catch {
							Debug.Log ("Error Event id :" + evnt);
						}
					}
				}

				// With no main event saved, a Main event is created while Level_39 lacks a star,
				// otherwise Main2 while Level_189 lacks a star.
				if (!mainEvent) {
					try {
						save = true;
						EventScript evntNew = new EventScript ();
						evntNew.activeObj = true;
						if (LevelsManager.activeObject.levelsList ["Level_39"].starsNumber < 1) {
							evntNew.eventDescription = "saveYourDogText";
							evntNew.eventType = GameEventTypeEnum.Main;
							evntNew.rewardType = "Main";
							evntNew.whatsNeeded = "Main";
						}else if (LevelsManager.activeObject.levelsList ["Level_189"].starsNumber < 1) {
							evntNew.eventDescription = "saveTheKingdomText";
							evntNew.eventType = GameEventTypeEnum.Main2;
							evntNew.rewardType = "Main2";
							evntNew.whatsNeeded = "Main2";
						}
						evntNew.id = activeObject.ReturnID ();
						eventID++;
						PlayerPrefs.SetInt ("eventID", eventID);
						evntNew.rewardNumber = 1;
						evntNew.objectName = "MinionsMap_1";
						activeObject.AddEvent (evntNew);
					}
					catch{
						Debug.Log("Error has main Event :");
					}
				} else {
					// When a Main event is present and Level_39 has a star, it adds Main2 and then
					// removes the event whose whatsNeeded is "Main".
					if (main2Finished) {
						
						if (LevelsManager.activeObject.levelsList ["Level_39"].starsNumber > 0) {
							save = true;
							EventScript evntNew = new EventScript ();
							evntNew.activeObj = true;
							evntNew.eventDescription = "saveTheKingdomText";
							evntNew.eventType = GameEventTypeEnum.Main2;
							evntNew.rewardType = "Main2";
							evntNew.whatsNeeded = "Main2";
							evntNew.id = activeObject.ReturnID ();
							eventID++;
							PlayerPrefs.SetInt ("eventID", eventID);
							evntNew.rewardNumber = 1;
							evntNew.objectName = "MinionsMap_1";
							activeObject.AddEvent (evntNew);

							RemoveEvent ("Main");
						}
					}
				}


				try {
					if (save) {
						SaveEvents ();
					}
				}
				catch{
					Debug.Log("Error resaveEvents :");
				}
			} else {
				this.activeEvents = null;
			}
			// Weekly runs first so the daily generator sees weeklyPlay; an exception in the weekly
			// step also skips the daily one.
			try {

				
			GenerateWeeklyEvent ();
			GenerateDailyEvent ();
			} catch {
				Debug.Log("GenerateWeeklyEvent error!  :");
			}

			// Each story flag is set once, the first time its level has a star, and never cleared
			// here.
			if (!PlayerPrefs.HasKey ("RunTrolls1")) {
				if (LevelsManager.activeObject.levelsList ["Level_12"].starsNumber > 0) {
					PlayerPrefs.SetInt ("RunTrolls1", 1);
				}
			}

			if (!PlayerPrefs.HasKey ("EndOfStory")) {
				if (LevelsManager.activeObject.levelsList ["Level_189"].starsNumber > 0) {
					PlayerPrefs.SetInt ("EndOfStory", 1);
				}
			}

			if (!PlayerPrefs.HasKey ("RunTrolls2")) {
				if (LevelsManager.activeObject.levelsList ["Level_19"].starsNumber > 0) {
					PlayerPrefs.SetInt ("RunTrolls2", 1);
				}
			}

			if (!PlayerPrefs.HasKey ("RunTrolls3")) {
				if (LevelsManager.activeObject.levelsList ["Level_38"].starsNumber > 0) {
					PlayerPrefs.SetInt ("RunTrolls3", 1);
				}
			}
		} catch {
			Debug.Log ("Error neuhvacen Event:");
		}
		// Cleared even after an exception, because this line is outside the try.
		PlayerPrefs.DeleteKey ("compleadedEvents");
	}

}
