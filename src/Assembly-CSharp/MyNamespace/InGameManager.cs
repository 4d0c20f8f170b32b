/*
 * Runs two end-of-level UI sequences as Unity coroutines, so the caller must start them with
 * StartCoroutine for their waits to take effect. ActivateLevelFinishedHUD scales the score and
 * compares it with a per-level high score kept in PlayerPrefs. It then records progress through
 * LevelsManager, fills the friends list and, after a short wait, fires star animations and sounds.
 * ActivateTutorialLabel clears the tutorial text, shows a panel chosen by LoadLevel or level type,
 * waits for a press and calls TutorialHandler. Both read the shared LoadLevel field, and level
 * names containing "Enemy" or "Gate" skip the stored-score and star-progress paths.
 */
namespace MyNamespace {
	using Parse;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.SceneManagement;
	using UnityEngine.UI;

	public partial class InGameManager : MonoBehaviour {
		private IEnumerator ActivateLevelFinishedHUD() {
			if (LoadLevel == "Level_39") {
				AdManager.activeObject.EnableLevelAds();
			}
			if (LoadLevel == "Level_19") {
				AdManager.activeObject.EnablePauseAds();
				AdManager.activeObject.EnableNothingToDoAds();
			}
			// The multiplier is applied only above 1, so it never lowers the score, and the int
			// cast truncates, e.g. 333 × 1.5 = 499.5 gives 499.
			if (PlayerScript.highScoreMultiplier > 1f) {
				score = (int)(score * PlayerScript.highScoreMultiplier);
			}

			int highScore = 0;
			// Enemy and Gate levels store no high score, and the else branch shows the current
			// score as the high score.
			if (!LoadLevel.Contains("Enemy") && !LoadLevel.Contains("Gate")) {
				highScore = PlayerPrefs.GetInt("levelData_HighScore" + LoadLevel);
				if (GameObject.Find("AnalyticsManager") != null) {
					AnalyticsManager.LevelPassed(LoadLevel, score, powerUsed, startStars);
				}
				// oldHighScore keeps the stored value from before this run overwrites it.
				oldHighScore = highScore;
				if (score > highScore) {
					PlayerPrefs.SetInt("levelData_HighScore" + LoadLevel, score);
					// PlayerPrefs.GetInt returns 0 for a missing key, so a first clear saves the
					// score silently and only beating an earlier positive score shows the banner
					// and sound.
					if (highScore > 0) {
						if (SoundManager.SoundOn) {
							Extensions.AudioSource(GameObject.Find("soundHighScore")).Play();
						}
						highScoreMessage.SetActive(true);
						Extensions.Text(highScoreMessage.transform.GetChild(0).GetChild(2)).text = LanguageManager.newHighScoreText;
						Extensions.Text(highScoreMessage.transform.GetChild(0).GetChild(1)).text = score.ToString();
						// These GetChild index paths depend on the order of children in the
						// levelFinished prefab, so reordering that hierarchy changes which objects
						// are shown.
						levelFinished.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(3).gameObject.SetActive(true);
						Extensions.Text(levelFinished.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(3).GetChild(0)).text = LanguageManager.newHighScoreText;
						levelFinished.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(2).gameObject.SetActive(true);
						Extensions.Text(levelFinished.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(2).GetChild(0)).text = LanguageManager.shareText;
					}
				} else {
					levelFinished.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(3).gameObject.SetActive(false);
					shareButton.SetActive(false);
				}
				// Re-reading gives the larger of the old and new scores, e.g. stored 800 with
				// score 650 stays 800, and score 900 gives 900.
				highScore = PlayerPrefs.GetInt("levelData_HighScore" + LoadLevel);
				PlayerPrefs.Save();
			} else {
				highScore = score;
			}

			levelFinished.SetActive(true);
			Extensions.Text(levelFinished.transform.GetChild(1).GetChild(1).GetChild(1)).text = LanguageManager.scoreText;
			Extensions.Text(levelFinished.transform.GetChild(1).GetChild(1).GetChild(5)).text = highScore.ToString();
			Extensions.Text(levelFinished.transform.GetChild(1).GetChild(1).GetChild(6)).text = LanguageManager.wellDoneText;
			Extensions.Animator(levelFinished).SetBool("IsOpen", true);

			// Defaulting to startStars makes the "previousStars < startStars" checks false for
			// Enemy and Gate levels.
			int previousStars = startStars;
			if (!LoadLevel.Contains("Enemy") && !LoadLevel.Contains("Gate")) {
				// The stored star count is read before SetProgress is called, so the comparisons
				// below use the value from before this run is recorded.
				previousStars = LevelsManager.activeObject.levelsList[LoadLevel].starsNumber;
				LevelsManager.activeObject.SetProgress(LoadLevel, startStars, highScore);
			}

			// Only names with exactly one underscore get the friends list, e.g. "Level_12" splits
			// into 2 parts, while a name with two underscores clears it.
			if (LoadLevel.Split(new char[] { '_' }).Length == 2) {
				if (App42Manager.Instance.InUsage) {
					// The list stays null when no friend has a positive score here, so
					// SortAndListFriends then gets the same null as when App42 is not in use.
					List<GameUser> friendsWithScore = null;
					if (App42Manager.Instance.FriendsList != null) {
						foreach (GameUser friend in App42Manager.Instance.FriendsList) {
							if (friend.levelsInfo != null && friend.levelsInfo.ContainsKey("levelData_Stars" + LoadLevel)) {
								if (friend.levelsInfo["levelData_Stars" + LoadLevel].score > 0) {
									if (friendsWithScore == null) {
										friendsWithScore = new List<GameUser>();
									}
									friendsWithScore.Add(friend);
								}
							}
						}
					}
					SortAndListFriends(friendsWithScore, LoadLevel);
				} else {
					SortAndListFriends(null, LoadLevel);
				}
			} else {
				RemoveFriendList();
			}

			if (!LoadLevel.Contains("Enemy") && !LoadLevel.Contains("Gate")) {
				try {
					if (LevelsManager.activeObject.levelsList[LoadLevel].moreStars) {
						levelFinished.transform.GetChild(1).GetChild(1).GetChild(0).GetChild(2).gameObject.SetActive(true);
						levelFinished.transform.GetChild(1).GetChild(1).GetChild(0).GetChild(1).gameObject.SetActive(true);
					}
					// When the star count equals the earlier one, no trigger fires after the wait,
					// so the earned star images are switched on directly, e.g. 2 and 2 enables
					// children 2 and 0.
					if (startStars == 1 && previousStars == 1) {
						Extensions.Image(levelFinished.transform.GetChild(1).GetChild(2).GetChild(2)).enabled = true;
					}
					if (startStars == 2 && previousStars == 2) {
						Extensions.Image(levelFinished.transform.GetChild(1).GetChild(2).GetChild(2)).enabled = true;
						Extensions.Image(levelFinished.transform.GetChild(1).GetChild(2).GetChild(0)).enabled = true;
					}
					if (startStars == 3 && previousStars == 3) {
						Extensions.Image(levelFinished.transform.GetChild(1).GetChild(2).GetChild(0)).enabled = true;
						Extensions.Image(levelFinished.transform.GetChild(1).GetChild(2).GetChild(1)).enabled = true;
						Extensions.Image(levelFinished.transform.GetChild(1).GetChild(2).GetChild(2)).enabled = true;
					}
				} catch {
				}
				// This else-if chain runs only the first matching branch; only a first 1-star
				// clear of one of the listed levels unlocks more stars and sets unlockAfterBoss.
				if (startStars == 1 && previousStars < 1) {
					if (LoadLevel == "Level_19" || LoadLevel == "Level_38" || LoadLevel == "Level_58" || LoadLevel == "Level_77" || LoadLevel == "Level_96" || LoadLevel == "Level_115" || LoadLevel == "Level_133" || LoadLevel == "Level_153" || LoadLevel == "Level_170" || LoadLevel == "Level_189") {
						levelFinished.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(1).gameObject.SetActive(false);
						LevelsManager.activeObject.UnlockMoreStars(LoadLevel);
						unlockAfterBoss = true;
					}
				} else if (startStars == 2 && previousStars < 2) {
					levelFinished.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(1).gameObject.SetActive(false);
				} else if (startStars == 3 && previousStars < 3) {
					levelFinished.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(1).gameObject.SetActive(false);
				} else if (LevelsManager.activeObject.levelsList[LoadLevel].moreStars) {
					levelFinished.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(1).gameObject.SetActive(false);
				}
			}

			// Star triggers fire 0.73 seconds after IsOpen is set on the animator.
			yield return new WaitForSeconds(0.73f);

			if (!LoadLevel.Contains("Enemy") && !LoadLevel.Contains("Gate")) {
				if (startStars == 1 && previousStars < 1) {
					Extensions.Animator(levelFinished).SetTrigger("star1");
					if (SoundManager.SoundOn) {
						Extensions.AudioSource(GameObject.Find("soundStar1")).Play();
					}
					if (LoadLevel != "Level_189") {
						// This path runs only when a level's next entry names itself; explorer is
						// capped at 5 and saved under "firstStars", and each step adds 1 to the
						// achievement.
						if (LevelsManager.activeObject.levelsList[LoadLevel].next == LoadLevel) {
							if (GoogleManager.activeObject.explorer < 5) {
								GoogleManager.activeObject.explorer++;
								PlayerPrefs.SetInt("firstStars", GoogleManager.activeObject.explorer);
								Debug.Log(string.Concat(new object[] { "AAAAAA@@####", GoogleManager.activeObject.explorer * 20, "##", GoogleManager.activeObject.explorer }));
								GoogleManager.activeObject.IncrementProgress(GlobalVariables.googleExplorerString, 1);
							}
							// The event name swaps the prefix, e.g. "Level_38" gives
							// "Gate:Gate_38:Finish", and it is sent even once explorer has reached
							// 5.
							AnalyticsManager.CustomEvent("Gate:" + LoadLevel.Replace("Level", "Gate") + ":Finish");
						}
					}
				}
				// These are separate ifs, but startStars holds one value, so at most one of the
				// star triggers fires.
				if (startStars == 2 && previousStars < 2) {
					Extensions.Animator(levelFinished).SetTrigger("star2");
					if (SoundManager.SoundOn) {
						Extensions.AudioSource(GameObject.Find("soundStar2")).Play();
					}
				}
				if (startStars == 3 && previousStars < 3) {
					Extensions.Animator(levelFinished).SetTrigger("star3");
					if (SoundManager.SoundOn) {
						Extensions.AudioSource(GameObject.Find("soundStar3")).Play();
					}
				}
			} else {
				Debug.Log("I did iyt");
				// Enemy and Gate levels always hide this child and play the first star trigger,
				// whatever their star counts.
				levelFinished.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(1).gameObject.SetActive(false);
				Extensions.Animator(levelFinished).SetTrigger("star1");
			}
		}

		private IEnumerator ActivateTutorialLabel() {
			// Clearing the text first keeps an earlier "tap to continue" prompt from showing
			// before the new panel is ready.
			Extensions.Text(GameObject.Find("tutText")).text = string.Empty;

			// Level_8 shows no panel and only calls TutorialHandler after 3 seconds.
			if (LoadLevel == "Level_8") {
				yield return new WaitForSeconds(3f);
				newTutorial = true;
				TutorialHandler();
			}

			if (LoadLevel == "Level_6") {
				yield return new WaitForSeconds(2.7f);
				RectTransform jellyRect = tutorialJelly.GetComponent<RectTransform>();
				// Zero offsets stretch the panel to fill its anchors before it is shown.
				Vector2 zero = new Vector2(0f, 0f);
				jellyRect.offsetMin = zero;
				jellyRect.offsetMax = zero;
				newTutorial = true;
				// One frame passes between resetting the layout and activating the panel.
				yield return null;
				tutorialJelly.SetActive(true);
				yield return new WaitForSeconds(5f);
				Extensions.Text(GameObject.Find("tutText")).text = LanguageManager.tapToContinueText;
				// GetMouseButtonDown is true only on the frame the button goes down, so this loop
				// polls once per frame until the next press.
				while (!Input.GetMouseButtonDown(0)) {
					yield return null;
				}
				tutorialJelly.SetActive(false);
				TutorialHandler();
			}

			if (LoadLevel == "Level_7") {
				yield return new WaitForSeconds(3.4f);
				RectTransform keysRect = tutorialKeys.GetComponent<RectTransform>();
				Vector2 zero = new Vector2(0f, 0f);
				keysRect.offsetMin = zero;
				keysRect.offsetMax = zero;
				newTutorial = true;
				yield return null;
				tutorialKeys.SetActive(true);
				yield return new WaitForSeconds(2.5f);
				Extensions.Text(GameObject.Find("tutText")).text = LanguageManager.tapToContinueText;
				while (!Input.GetMouseButtonDown(0)) {
					yield return null;
				}
				tutorialKeys.SetActive(false);
				TutorialHandler();
			}

			// These checks are plain ifs rather than else-ifs, so a level that matches a name and
			// also has BringDownTurns plays both sequences one after the other.
			if (LevelTypeContains(GameTypes.BringDownTurns)) {
				yield return new WaitForSeconds(1.7f);
				RectTransform bringDownRect = tutorialBringDown.GetComponent<RectTransform>();
				Vector2 zero = new Vector2(0f, 0f);
				bringDownRect.offsetMin = zero;
				bringDownRect.offsetMax = zero;
				newTutorial = true;
				yield return null;
				tutorialBringDown.SetActive(true);
				yield return new WaitForSeconds(3.7f);
				Extensions.Text(GameObject.Find("tutText")).text = LanguageManager.tapToContinueText;
				while (!Input.GetMouseButtonDown(0)) {
					yield return null;
				}
				tutorialBringDown.SetActive(false);
				TutorialHandler();
			}

			// Unlike the other panels, the Level_19 panel is shown without an opening delay.
			if (LoadLevel == "Level_19") {
				RectTransform fightRect = tutorialFight.GetComponent<RectTransform>();
				Vector2 zero = new Vector2(0f, 0f);
				fightRect.offsetMin = zero;
				fightRect.offsetMax = zero;
				newTutorial = true;
				yield return null;
				tutorialFight.SetActive(true);
				yield return new WaitForSeconds(6.2f);
				Extensions.Text(GameObject.Find("tutText")).text = LanguageManager.tapToContinueText;
				while (!Input.GetMouseButtonDown(0)) {
					yield return null;
				}
				tutorialFight.SetActive(false);
				TutorialHandler();
			}
		}
	}
}
