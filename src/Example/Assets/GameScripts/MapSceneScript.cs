/*
 * Drives the map scene's event pop-ups, level pop-up and input helpers. Finishing a daily or
 * weekly event bumps a counter kept in PlayerPrefs and fills the matching finish pop-up.
 * PopulateLevelInfo fills the level pop-up from selectedLevel, with a friend list and a goal text
 * that CreateGameText parses from a level table in Resources. Weekly completion runs in two steps:
 * the second starts two seconds later through Invoke and ends by clearing the shared weekly
 * reference.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UIText = UnityEngine.UI.Text;

public partial class MapSceneScript : MonoBehaviour {
	/// <summary>
	/// Adds one to the stored daily count before showing it. A stored 19 gives num 20, so the
	/// pop-up reads 20/20 and the claim button gets its label. A stored 5 gives 5/20 with the claim
	/// button hidden. Past 20 the count shows the done text, and since num is then above 20 the
	/// claim button is hidden as well.
	/// </summary>
	private void PopulateLevelInfoDailyFinish2 () {
		canvasRef.ShowMenuDailyFinish ();
		var num = PlayerPrefs.GetInt ("DailyLevelsNumber") + 1;
		AnalyticsManager.CustomEvent ("DailyEvent:DailyStep" + num);
		PlayerPrefs.SetInt ("DailyLevelsNumber", num);
		if (num <= 20) {
			// The child indices walk a fixed pop-up hierarchy, so reordering children in the
			// prefab changes which text these lines write.
			levelPopUpDailyFinish.transform.GetChild (1).GetChild (0).GetChild (0).GetChild (1).Text ().text = LanguageManager.daily20Text;
			levelPopUpDailyFinish.transform.GetChild (1).GetChild (0).GetChild (0).GetChild (3).Text ().text = num + "/20";
			if (num != 20) {
				levelPopUpDailyFinish.transform.GetChild (1).GetChild (0).GetChild (1).GetChild (1).gameObject.SetActive (false);
			} else {
				levelPopUpDailyFinish.transform.GetChild (1).GetChild (0).GetChild (1).GetChild (1).GetChild (1).Text ().text = LanguageManager.claimText;
			}
		} else {
			levelPopUpDailyFinish.transform.GetChild (1).GetChild (0).GetChild (0).GetChild (1).Text ().text = LanguageManager.daily20Text;
			levelPopUpDailyFinish.transform.GetChild (1).GetChild (0).GetChild (0).GetChild (3).Text ().text = LanguageManager.doneText;
			if (num != 20) {
				levelPopUpDailyFinish.transform.GetChild (1).GetChild (0).GetChild (1).GetChild (1).gameObject.SetActive (false);
			} else {
				levelPopUpDailyFinish.transform.GetChild (1).GetChild (0).GetChild (1).GetChild (1).GetChild (1).Text ().text = LanguageManager.claimText;
			}
		}
		daily = null;
	}

	/// <summary>
	/// Unlocks and unhides the ring before SaveItem, so the saved entry carries both flags, then
	/// equips that same item.
	/// </summary>
	public void ClaimDailySupperRing () {
		ArmoryScript.activeObject.items ["MakeOneRing"].unlocked = true;
		ArmoryScript.activeObject.items ["MakeOneRing"].hidden = false;
		ArmoryScript.activeObject.SaveItem ("MakeOneRing");
		PlayerScript.activeObject.EquipRing (ArmoryScript.activeObject.items ["MakeOneRing"]);
	}

	public void ClaimWeeklySupperRing () {
		ArmoryScript.activeObject.items ["SuperMovesRing"].unlocked = true;
		ArmoryScript.activeObject.items ["SuperMovesRing"].hidden = false;			
		ArmoryScript.activeObject.SaveItem ("SuperMovesRing");
		PlayerScript.activeObject.EquipRing (ArmoryScript.activeObject.items ["SuperMovesRing"]);
	}

	private void PopulateLevelInfoWeeklyFinish () {
		// Completes the event, schedules a notification 3600 * 24 * 7 = 604800 seconds ahead and
		// shows the coin reward. Invoke finds PopulateLevelInfoWeeklyFinish2 by name two seconds
		// later, so renaming that method silently stops the pop-up.
		EventManager.activeObject.CompleateEvent (weekly);
		NotificationManager.activeObject.SendNotification (LanguageManager.weeklyEventReadyText, 3600 * 24 * 7, GlobalVariables.weeklyNotificationID);
		canvasRef.ShowCoins (weekly.rewardNumber);
		Invoke ("PopulateLevelInfoWeeklyFinish2", 2);
	}

	private void PopulateLevelInfoWeeklyFinish2 () {
		// The name is read before weekly is cleared below, because the reset message still needs
		// it.
		var tempObjectName = weekly.objectName;
		canvasRef.ShowMenuWeeklyFinish ();
		var num = PlayerPrefs.GetInt ("WeeklyLevelsNumber") + 1;
		AnalyticsManager.CustomEvent ("WeeklyEvent:WeeklyStep" + num);
		SetQuests (weekly.id, true);		
		weekly = null;
		// GameObject.Find returns only active objects, so the event object must be active here or
		// the SendMessage call fails on null.
		GameObject.Find (tempObjectName).SendMessage ("WeeklyOrDailyReset");
		LevelInfoPoolManager.activeObject.ReturnWeekly ();
		// The count is saved after analytics has sent it. The thresholds mirror the daily pop-up
		// with 5 in place of 20, e.g. a stored 4 gives 5/5 and the claim label.
		PlayerPrefs.SetInt ("WeeklyLevelsNumber", num);
		if (num <= 5) {
			levelPopUpWeeklyFinish.transform.GetChild (1).GetChild (0).GetChild (0).GetChild (1).Text ().text = LanguageManager.weekly5Text;
			levelPopUpWeeklyFinish.transform.GetChild (1).GetChild (0).GetChild (0).GetChild (3).Text ().text = num + "/5";
			if (num != 5) {
				levelPopUpWeeklyFinish.transform.GetChild (1).GetChild (0).GetChild (1).GetChild (1).gameObject.SetActive (false);
			} else {

				levelPopUpWeeklyFinish.transform.GetChild (1).GetChild (0).GetChild (1).GetChild (1).GetChild (1).Text ().text = LanguageManager.claimText;
			}
		} else {
			levelPopUpWeeklyFinish.transform.GetChild (1).GetChild (0).GetChild (0).GetChild (1).Text ().text = LanguageManager.weekly5Text;
			levelPopUpWeeklyFinish.transform.GetChild (1).GetChild (0).GetChild (0).GetChild (3).Text ().text = LanguageManager.doneText;
			if (num != 5) {
				levelPopUpWeeklyFinish.transform.GetChild (1).GetChild (0).GetChild (1).GetChild (1).gameObject.SetActive (false);
			} else {
				levelPopUpWeeklyFinish.transform.GetChild (1).GetChild (0).GetChild (1).GetChild (1).GetChild (1).Text ().text = LanguageManager.claimText;
			}
		}
		weekly = null;
	}
		
	/// <summary>
	/// A name containing Enemy gets the fight label and a turns text built from the part before '#'
	/// with Enemy removed, e.g. Enemy3#a gives 3, and returns before any goal text. Other names are
	/// split on '_', and the second part must parse as an int or int.Parse throws.
	/// </summary>
	private void PopulateLevelInfo () {
		if (selectedLevel.Contains ("Enemy")) {
			RemoveFriendList ();
			levelPopUp.transform.GetChild (1).GetChild (2).GetComponent<UIText> ().text = LanguageManager.fightText;
			levelPopUp.transform.GetChild (1).GetChild (1).GetChild (0).GetComponent<UIText> ().text = LanguageManager.levelDescriptionBattleTurnsText.Replace ("#", selectedLevel.Split ('#') [0].Replace ("Enemy", string.Empty));
			return;
		}
		var separate = selectedLevel.Split ('_');
		var value = int.Parse (separate [1]);
		if (value < 6 && value < 6) {
			AnalyticsManager.CustomEvent (selectedLevel + ":Select");
		}
		// Two parts, e.g. Level_12, show 12 and a friend list; more parts, e.g. a_3_7, show 3/7
		// and clear the friends.
		if (separate.Length == 2) {
			levelPopUp.transform.GetChild (1).GetChild (2).GetComponent<UIText> ().text = selectedLevel.Split ('_') [1];
			if (App42Manager.Instance.InUsage) {
				// Stays null unless some friend has a positive score under levelData_Stars plus
				// the level name, so SortAndListFriends gets null both when no friend qualifies
				// and when App42 is not in use.
				List<GameUser> friends = null;
				if (App42Manager.Instance.FriendsList != null) {					
					foreach (var frnd in App42Manager.Instance.FriendsList) {
						if ((frnd.levelsInfo != null) && frnd.levelsInfo.ContainsKey ("levelData_Stars" + selectedLevel)) {														
							if (frnd.levelsInfo ["levelData_Stars" + selectedLevel].score > 0) {
								if (friends == null) {
									friends = new List<GameUser> ();									
								}
								friends.Add (frnd);
							}
						}
					}
				}
				SortAndListFriends (friends, selectedLevel);
			} else {
				SortAndListFriends (null, selectedLevel);
			}
		} else {
			RemoveFriendList ();
			levelPopUp.transform.GetChild (1).GetChild (2).GetComponent<UIText> ().text = selectedLevel.Split ('_') [1] + "/" + selectedLevel.Split ('_') [2];
		}
		levelPopUp.transform.GetChild (1).GetChild (1).GetChild (0).GetComponent<UIText> ().text = CreateGameText (selectedLevel);
	}

	/// <summary>
	/// The return value of ReduceCoins picks the branch. On success a life is added and the spend
	/// is logged as a negative amount; otherwise the in-app screen opens. Either way the camera
	/// returns and the bottom menu comes back.
	/// </summary>
	public void BuyLife () {
		if (CoinsManager.activeObject.ReduceCoins (GlobalVariables.buyLifePrice)) {
			LifeManager.activeObject.AddLife ();
			AnalyticsManager.ResourcesEvent (-GlobalVariables.buyLifePrice, "Life", "Life:Map");				
		} else {
			OpenInApp ();
		}
		ReturnCameraBack ();	
		canvasRef.ShowMenuMapBottom (true);
	}

	public void WatchForLife () {
		canvasRef.ShowMenuMapBottom (true);
		AdManager.activeObject.PlayVideoForLife ();
		watchingVideo = true;
		ReturnCameraBack ();
	}

	/// <summary>
	/// Loads the table named after selectedLevel, not lvl, and replaces selectedLevel with Level_1
	/// when that table is missing. Lines are split on '\n'. The layout is two numbers, of which
	/// only the second is kept as a count of lines to skip, then one skipped line and an optional
	/// '#' line with the goal count. After the skipped block comes one block per goal, whose header
	/// line picks the template.
	/// </summary>
	string CreateGameText (string lvl) {
		TextAsset textAsset = Resources.Load("Tables/Table" + selectedLevel) as TextAsset;
		if (textAsset == null) {
			textAsset = Resources.Load("Tables/TableLevel_1") as TextAsset;
			selectedLevel = "Level_1";
		}
		var indx = 0;
		var dataLines = textAsset.text.Split('\n');
		// The first value must still parse as an int even though this line overwrites it.
		var dataLinesLength = int.Parse(dataLines[indx++]);
		dataLinesLength = int.Parse(dataLines[indx++]);
		indx++;
		var tmpCounter = 1;
		// A line such as #2 gives two goals; without it there is one.
		if (dataLines[indx].Contains("#"))
		{
			tmpCounter = int.Parse(dataLines[indx].Remove(0, 1));
			indx++;
		}
		indx += dataLinesLength;
		var textFS = string.Empty;
		// Picks which of three threshold rows each goal reads; it is 0 unless moreStars is set.
		var stars = LevelsManager.activeObject.levelsList[selectedLevel].moreStars ? LevelsManager.activeObject.levelsList[selectedLevel].starsNumber : 0;
		var separateTmp = lvl.Split('_');
		// For levels numbered below 6 the tutorial text replaces the goals until the tutorial key
		// for lvl is set to 1.
		if (separateTmp.Length == 2 && (int.Parse(separateTmp[1]) < 6)) {
			if (PlayerPrefs.GetInt("tutorijalNivo" + lvl) != 1) {
				return LanguageManager.tutorialText;
			} 
		}
		var all = string.Empty;
		for (int tmpIndx = 0; tmpIndx < tmpCounter; ++tmpIndx)
		{
			var dataLine = dataLines[indx++];
			var initIndx = indx;
			if (dataLine.Contains("Score"))
			{
				if (dataLine.Contains("Turns")) {
					textFS = LanguageManager.levelDescriptionScoreTurnsText;
				}
				else {
					textFS = LanguageManager.levelDescriptionScoreTimeText;
				}
				// Rows count from the one after the header. With stars 0 the score is read from
				// row 0, with stars 1 from row 1, and with stars 2 or more from row 2. The two
				// skip steps always add up to two, so turns stay at row 3.
				if (stars >= 1) {
					indx++;
					if (stars >= 2) {
						indx++;
					}
				}
				var tmpScore = int.Parse(dataLines[indx++]);
				if (stars < 2) {
					indx++;
					if (stars < 1) {
						indx++;
					}
				}
				var tmpTurns = int.Parse(dataLines[indx++]);
				textFS = textFS.Replace("#", tmpScore.ToString()).Replace("$", tmpTurns.ToString());
			}
			if (dataLine.Contains("Bring"))
			{
				if (dataLine.Contains("Turns")) {
					textFS = LanguageManager.levelDescriptionSaveTurnsText;
				}
				else {
					textFS = LanguageManager.levelDescriptionSaveTimeText;
				}
				// Here the item count is always row 0, and the stars pick the turns row: row 1, 2
				// or 3 for stars 0, 1, or 2 and above.
				var tmpItems = int.Parse(dataLines[indx++]);
				if (stars >= 1) {
					indx++;
					if (stars >= 2) {
						indx++;
					}
				}
				var tmpTurns = int.Parse(dataLines[indx++]);
				if (stars < 2) {
					indx++;
					if (stars < 1) {
						indx++;
					}
				}
				textFS = textFS.Replace("#", tmpItems.ToString()).Replace("$", tmpTurns.ToString());
			}
			if (dataLine.Contains("Collect"))
			{
				if (dataLine.Contains("Turns")) {
					textFS = LanguageManager.levelDescriptionCollectTurnsText;
				}
				else {
					textFS = LanguageManager.levelDescriptionCollectTimeText;
				}
				indx++;
				indx++;
				indx++;
				var t = int.Parse(dataLines[indx++]);
				textFS = textFS.Replace("#", t.ToString());
			}
			if (dataLine.Contains("Jelly"))
			{
				if (dataLine.Contains("Turns")) {
					textFS = LanguageManager.levelDescriptionJellyTurnsText;
				}
				else {
					textFS = LanguageManager.levelDescriptionJellyTimeText;
				}
				// Jelly reads a single value from row 0, 1 or 2 for stars 0, 1, or 2 and above.
				if (stars >= 1) {
					indx++;
					if (stars >= 2) {
						indx++;
					}
				}
				var tmpTurns = int.Parse(dataLines[indx++]);
				if (stars < 2) {
					indx++;
					if (stars < 1) {
						indx++;
					}
				}
				textFS = textFS.Replace("#", tmpTurns.ToString());
		}		
			if (dataLine.Contains("Rocket"))
			{
				if (dataLine.Contains("Turns")) {
					textFS = LanguageManager.levelDescriptionRocketTurnsText;
				}
				else {
					textFS = LanguageManager.levelDescriptionRocketTimeText;
				}
				if (stars >= 1) {
					indx++;
					if (stars >= 2) {
						indx++;
					}
				}
				var tmpScore = int.Parse(dataLines[indx++]);
				if (stars < 2) {
					indx++;
					if (stars < 1) {
						indx++;
					}
				}
				var tmpTurns = int.Parse(dataLines[indx++]);
				textFS = textFS.Replace("#", tmpScore.ToString()).Replace("$", tmpTurns.ToString());
			}
			if (dataLine.Contains("Balance"))
			{
				if (dataLine.Contains("Turns")) {
					textFS = LanguageManager.levelDescriptionBalanceTurnsText;
				}
				else {
					textFS = LanguageManager.levelDescriptionBalanceTimeText;
				}
				indx++;
				indx++;
				indx++;
				var t = int.Parse(dataLines[indx++]);
				textFS = textFS.Replace("#", t.ToString());
			}
			if (dataLine.Contains("Dig"))
			{
				if (dataLine.Contains("Turns")) {
					textFS = LanguageManager.levelDescriptionDigTurnsText;
				}
				else {
					textFS = LanguageManager.levelDescriptionDigTimeText;
				}
				if (stars >= 1) {
					indx++;
					if (stars >= 2) {
						indx++;
					}
				}
				var tmpDigs = int.Parse(dataLines[indx++]);
				if (stars < 2) {
					indx++;
					if (stars < 1) {
						indx++;
					}
				}
				var tmpTurns = int.Parse(dataLines[indx++]);
				textFS = textFS.Replace("#", tmpDigs.ToString()).Replace("$", tmpTurns.ToString());
			}
			if (dataLine.Contains("Battle"))
			{
				if (dataLine.Contains("Turns")) {
					textFS = LanguageManager.levelDescriptionBattleTurnsText;
				}
				else {
					textFS = LanguageManager.levelDescriptionBattleTimeText;
				}
				indx++;
				indx++;
				indx++;
				indx++;
				var t = dataLines[indx++];
				textFS = textFS.Replace("#", t);
			}
			// The and text goes only between goals, so two goals give first, and, second.
			all += textFS;
			if (tmpIndx < tmpCounter - 1) {
				all = all + " " + LanguageManager.andText + " "; 
			}
			// Resets indx to a fixed block length per goal type, e.g. initIndx + 13 for BringDown,
			// whatever the parsing above consumed. The match is exact, unlike the Contains checks,
			// so any other header falls to default: indx stays where parsing stopped, and textFS
			// is set only after it has been appended.
			switch (dataLine)
			{
				case "ScoreInTurns":
					indx = initIndx + 4;
					break;
				case "ScoreInTime":
					indx = initIndx + 4;
					break;
				case "BringDownInTurns":
					indx = initIndx + 13;
					break;
				case "BringDownInTime":
					indx = initIndx + 13;
					break;
				case "CollectInTurns":
					indx = initIndx + 4;
					break;
				case "CollectInTime":
					indx = initIndx + 4;
					break;
				case "JellyInTurns":
					indx = initIndx + 12;
					break;
				case "JellyInTime":
					indx = initIndx + 12;
					break;
				case "RocketInTurns":
					indx = initIndx + 4;
					break;
				case "RocketInTime":
					indx = initIndx + 4;
					break;
				case "BalanceInTurns":
					indx = initIndx + 5;
					break;
				case "BalanceInTime":
					indx = initIndx + 5;
					break; 
				case "DigInTurns":
					indx = initIndx + 5;
					break;
				case "DigInTime":
					indx = initIndx + 5;
					break;
				case "BattleInTurns":
					indx = initIndx + 19;
					break;
				case "BattleInTime":
					indx = initIndx + 19;
					break;
				default:
					textFS = "Score ";
					break;
			}
		}
		return all;
	}

	void BattleCry () {
		if (SoundManager.SoundOn) {
			GameObject.Find("soundWarCry").GetComponent<AudioSource>().Play ();
		}
	}

	/// <summary>
	/// Restores the map after the story. It re-enables scrolling, shows the objects hidden for the
	/// story and hides the story ones. Outside the cave and oblivion it hides the exit button, and
	/// it refocuses on Level_1. The exit button is found by name while still active, since Find
	/// skips inactive objects. When no tutorial key or disable flag is set, the first tutorial
	/// starts and scrolling is switched off again.
	/// </summary>
	void StoryFinished () {
		storyActive = false;
		GetComponent<ScriptMove> ().enabled = true;
		foreach (var item in turnOffIfStory) {
			item.SetActive (true);
		}
		foreach (var item in storyHolder) {
			item.SetActive (false);
		}
		canvasRef.ShowMenuMapBottom (false);
		buttonExitCave = GameObject.Find ("ButtonEXIT");
		if (!insideCave && !insideOblivion) {
			buttonExitCave.SetActive (false);
			if (showQuest) {
				ButtonQuest.SetActive (true);
			}
		}
		moved = true;	
		StartCoroutine (RefocusToNextLevel ("Level_1"));
		if (!PlayerPrefs.HasKey ("tutorialFirstLevel") && !PlayerPrefs.HasKey ("DisableTutorial") && !GlobalVariables.disableTutorial) {
			StartCoroutine (ShowTutorail ("first"));
			transform.GetComponent<ScriptMove> ().enabled = false;						
		}
		minionsWithDog.SetActive (true);
		if (SoundManager.MusicOn) {
			GameObject.Find ("musicToPass").GetComponent<AudioSource> ().Play ();
		}
	}

	/// <summary>
	/// Onoff 1 stores the scale in scaleSave and shrinks it, e.g. 1 to 0.8, or to 0.95 for the
	/// three named buttons; any other value restores scaleSave. The field is shared, so a press and
	/// its release must fall on the same button. Objects with the listed names are left alone.
	/// </summary>
	void AnimateButton (GameObject btn, int Onoff) {	
		if (btn.name == "inAppScreen") {
			return;
		}
		if (btn.name == "Loptica(Clone)") {
			return;
		}
		if (btn.name.Contains("Tamni lejer")) {
			return;
		}
		if (btn.name == "Ivice za Windows") {
			return;
		}
		if (Onoff == 1) {
			scaleSave = btn.transform.localScale;
			if ((btn.name == "MakeButton") || (btn.name == "KillOneButton") || (btn.name == "ShuffleButton")) {
				btn.transform.localScale = scaleSave * 0.95F;
			}
			else {
				btn.transform.localScale = scaleSave * 0.8F;
			}
		} else {
			btn.transform.localScale = scaleSave;
		}	
	}

	/// <summary>
	/// Casts up to 500 units against layers 9 and 10 only. It uses the cave camera first, then the
	/// oblivion one, else Main Camera, and returns the hit object or null.
	/// </summary>
	private GameObject RaycastFunct (Vector3 v) {
		RaycastHit hitt;
		var maskLayer = 1 << 9 | 1 << 10;
		Ray ray;
		if (insideCave) {
			ray = GameObject.Find("CaveKameraH").GetComponent<Camera>().ScreenPointToRay (v + Vector3.forward * 10F);
		} else if (insideOblivion) {
			ray = GameObject.Find("OblivionKameraH").GetComponent<Camera>().ScreenPointToRay (v + Vector3.forward * 10F);
		} else {
			ray = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay (v + Vector3.forward * 10F);
		}
		if (Physics.Raycast (ray, out hitt, 500, maskLayer)) {
			if (hitt.transform.gameObject.layer == 12) {
				return null;
			}
			return hitt.transform.gameObject;
		} else	{
			return null;
		}
	}
}
