/*
 * Places the map camera when the scene loads and runs a chain of step-by-step tutorial popups.
 * Start reads saved PlayerPrefs keys and star counts from LevelsManager to schedule at most one
 * tutorial entry through Invoke. It then moves the camera parent over the map object for
 * InGameManager.LoadLevel, builds the two view rectangles, and may start a pan to the next
 * unplayed level. ShowTutorail fills in and opens the tutorialScreen and tutorialBlack panels for
 * one named step. CloseTutorial closes them and, while clickContinueTutorial is set, starts the
 * step for the first PlayerPrefs key still missing. RefocusToNextLevel pans the active camera to a
 * named object, sending it ReLockLevel before the pan and UnLockLevel after it.
 */
using UnityEngine;
using System.Collections;

public partial class MapSceneScript : MonoBehaviour {

	/// <summary>
	/// Keeps at most one FocusCameraOnObject pan running through the shared coroutine field: the
	/// previous pan is stopped before the new one is stored. The target is looked up by name on
	/// each call, so lvl must name an active object or the .transform access throws.
	/// </summary>
	public void StartFocusToLevel(string lvl){
		if (coroutine != null) {
			StopCoroutine (coroutine);
			}
		coroutine = (StartCoroutine (FocusCameraOnObject (GameObject.Find (lvl).transform.position)));
	}


	/// <summary>
	/// Shows the tutorial step named by what. The first yield lets the caller's statements after
	/// StartCoroutine, such as setting clickContinueTutorial, run before anything here. Most steps
	/// then wait a step-specific delay, open both panels through their IsOpen animator flag, and
	/// write the message into the text at child path 0/0/0/3/0. An unrecognised what only sets the
	/// title text.
	/// </summary>
	IEnumerator ShowTutorail(string what){
		yield return null;

		// The title slot at child path 0/0/0/2/0 is written for every step, before any delay,
		// including for unrecognised values of what.
		tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(2).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.tutorialText;
		if (what == "first") {
			yield return new WaitForSeconds (1.3f);
			// tutorialShowing is cleared only after the delay, so it stays true while a scheduled
			// step is still waiting to appear.
			tutorialShowing = false;

			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.SetActive (true);
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);
				
			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.clickfirstLevelText;
			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;

		} 
		else if (what == "playButton"){
			yield return new WaitForSeconds (0.7f);
			tutorialShowing = false;

			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.SetActive (true);
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);

			// tutorialBlack's first child is the highlight, and its Click-here label sits at child
			// 2/0 of that highlight. Each step sets only the scale and position it needs, so any
			// value a step leaves unset keeps whatever an earlier step applied. Every
			// clickOnPlayText step uses this 1.3 scale and the (170, -80) offset.
			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().localScale = new Vector3 (1.3f, 1.3f, 1.3f);

			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (170, -80);

			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.clickOnPlayText;
				
		}
		else if (what == "OpenGateFirst") {
			yield return new WaitForSeconds (2.1f);
			tutorialShowing = false;

			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.SetActive (true);
			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.clickOnGateText;
		}
		else if (what == "TryLater") {
			// TryLater shows get10StarsText without the overlay and saves both gate keys at once.
			// It clears clickContinueTutorial before the 4 second wait, so a CloseTutorial call
			// during that window does not advance the chain. When the wait ends it closes the
			// screen and turns dragging back on through ScriptMove on the main camera.
			yield return new WaitForSeconds (1.1f);
			tutorialShowing = false;

			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);


			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.get10StarsText;
		
			PlayerPrefs.SetInt ("GateTutorialFirst", 1);
			PlayerPrefs.SetInt ("OpenGateFirst", 1);
			PlayerPrefs.Save ();

			clickContinueTutorial = false;
			yield return new WaitForSeconds (4f);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", false);
			clickContinueTutorial = false;
			Camera.main.gameObject.GetComponent<ScriptMove> ().enabled = true;
		}
		else if (what == "Open16Gate") {
			yield return new WaitForSeconds (1.5f);
			tutorialShowing = false;
			tutorialShowing = false;
			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.SetActive (true);
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);
			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;

			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.clickOnGateText;
		}
		else if (what == "UnlockGate16") {
			yield return new WaitForSeconds (1.1f);
			tutorialShowing = false;

			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.SetActive (true);
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().localScale = new Vector3 (1.3f, 1.3f, 1.3f);

			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
			// (0, -390) places the highlight below centre for the unlock prompt. The Click16 and
			// chest steps later set it back to (0, 0).
			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -390);
			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.unlockGateTutorialText;
		}

		else if (what == "Click16_1") {
			yield return new WaitForSeconds (1.5f);
			tutorialShowing = false;
			tutorialShowing = false;
			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.SetActive (true);
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);
			// Only the position is reset here; a 1.3 scale set by an earlier step stays in place.
			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;

			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
		}

		else if (what == "open16_1") {
			yield return new WaitForSeconds (0.7f);
			tutorialShowing = false;

			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.SetActive (true);
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);
			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().localScale = new Vector3 (1.3f, 1.3f, 1.3f);

			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (170, -80);

			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.clickOnPlayText;
		}
		else if (what == "click16_2") {
			yield return new WaitForSeconds (1.5f);
			tutorialShowing = false;

			tutorialShowing = false;
			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.SetActive (true);
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);

			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
		}

		else if (what == "open16_2") {
			yield return new WaitForSeconds (0.7f);
			tutorialShowing = false;
			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.SetActive (true);
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().localScale = new Vector3 (1.3f, 1.3f, 1.3f);

			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (170, -80);

			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.clickOnPlayText;
		}

		else if (what == "Chest#16_2") {
			yield return new WaitForSeconds (0.7f);
			tutorialShowing = false;
			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.SetActive (true);
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);

			// Chest#16_2 is the only step that sets the highlight back to unit scale.
			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);

			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);

			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.tellHimAboutSwordText;
		}

		else if (what == "click19") {
			yield return new WaitForSeconds (1.5f);
			tutorialShowing = false;

			tutorialShowing = false;
			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);
			tutorialBlack.SetActive (true);
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
		}
		else if (what == "open19") {
			yield return new WaitForSeconds (0.7f);
			tutorialShowing = false;
			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.SetActive (true);
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().localScale = new Vector3 (1.3f, 1.3f, 1.3f);

			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (170, -80);

			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.clickOnPlayText;
		}

		else if (what == "GateTutorialOpen") {
			yield return new WaitForSeconds (1.5f);
			tutorialShowing = false;
			tutorialShowing = false;
			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.SetActive (true);
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;

			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.clickOnGateText;
		}
		else if (what == "UnlockGate") {
			yield return new WaitForSeconds (1.1f);
			tutorialShowing = false;

			clickContinueTutorial = true;
			tutorialScreen.SetActive(true);
			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.SetActive (true);
			tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", true);

			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().localScale = new Vector3 (1.3f, 1.3f, 1.3f);

			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
			tutorialBlack.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -390);
			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.unlockGateTutorialText;
			GetComponent<ScriptMove>().enabled = true;
			PlayerPrefs.SetInt ("UnlockGate", 1);
			PlayerPrefs.SetInt ("OpenGateFirst", 1);
			PlayerPrefs.SetInt ("GateTutorialOpen", 1);
			PlayerPrefs.Save ();
			GetComponent<ScriptMove>().enabled = true;
		} 
		// This is a separate if, but what holds a single value, so only one branch runs. The step
		// shows its message without activating tutorialBlack and saves its key so Start will not
		// schedule it again. After 5 seconds it closes itself through CloseTutorial, which
		// continues the chain if clickContinueTutorial is still set.
		if(what == "TeleportTutorial"){
			yield return new WaitForSeconds (0.7f);
			tutorialShowing = false;

			tutorialScreen.SetActive(true);

			tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", true);
			tutorialScreen.transform.GetChild (0).GetChild (0).GetChild (0).GetChild(3).GetChild(0).GetComponent<ArabicText> ().text = LanguageManager.teleportTutorialText;
			PlayerPrefs.SetInt("TeleportTutorial",1);
			PlayerPrefs.Save();

			tutorialBlack.transform.GetChild(0).GetChild (2).GetChild (0).GetComponent<ArabicText> ().text = LanguageManager.clickHereText;
			yield return new WaitForSeconds (5f);
			CloseTutorial ();
			}
		}

	/// <summary>
	/// Closes both panels. When clickContinueTutorial is set, it checks the saved keys in a fixed
	/// order and starts the step for the first key that is missing; if every key exists, nothing
	/// more happens. Example: with tutorialFirstLevel and OpenGateFirst saved but UnlockGate
	/// absent, dragging is disabled and the UnlockGate step starts. From ClickGate16 onward, each
	/// branch writes its own key before starting its step, so each of those steps is reached once.
	/// The flag itself is never cleared here.
	/// </summary>
	private void CloseTutorial(){
		
		tutorialScreen.GetComponent<Animator> ().SetBool ("IsOpen", false);
		tutorialBlack.GetComponent<Animator> ().SetBool ("IsOpen", false);



		if (clickContinueTutorial) {
			if (!PlayerPrefs.HasKey ("tutorialFirstLevel")) {
				StartCoroutine (ShowTutorail ("playButton"));
				
			} else if (!PlayerPrefs.HasKey ("OpenGateFirst")) {
				StartCoroutine (ShowTutorail ("TryLater"));
			} else if (!PlayerPrefs.HasKey ("UnlockGate")) {
				GetComponent<ScriptMove> ().enabled = false;

				StartCoroutine (ShowTutorail ("UnlockGate"));
			} else if (!PlayerPrefs.HasKey ("ClickGate16")) {
				PlayerPrefs.SetInt ("ClickGate16", 1);
				StartCoroutine (ShowTutorail ("UnlockGate16"));
			} else if (!PlayerPrefs.HasKey ("UnlockGate16")) {
				// This branch starts the Click16_1 step and pans to Level_16_1 with dragging
				// disabled. When lifeLeft is 0 it calls AddLife on LifeManager's active instance.
				PlayerPrefs.SetInt ("UnlockGate16",1);
				StartCoroutine (ShowTutorail ("Click16_1"));
				GetComponent<ScriptMove> ().enabled = false;
				StartFocusToLevel ("Level_16_1");
				if (LifeManager.lifeLeft == 0) {
					LifeManager.activeObject.AddLife ();
				}

			} else if (!PlayerPrefs.HasKey ("Click16_1")) {
				PlayerPrefs.SetInt ("Click16_1",1);
				StartCoroutine (ShowTutorail ("open16_1"));
			}
			else if (!PlayerPrefs.HasKey ("Click16_2")) {
				PlayerPrefs.SetInt ("Click16_2",1);
				StartCoroutine (ShowTutorail ("open16_2"));
				// Like the 16_1 branch, this calls AddLife only when no lives are left.
				if (LifeManager.lifeLeft == 0) {
					LifeManager.activeObject.AddLife ();
				}
			} else if (!PlayerPrefs.HasKey ("Click19")) {
				// Click19 pans to Level_19 with dragging disabled, in the same way as the
				// Level_16_1 step.
				GetComponent<ScriptMove> ().enabled = false;
				PlayerPrefs.SetInt ("Click19",1);
				StartCoroutine (ShowTutorail ("click19"));
				StartFocusToLevel ("Level_19");
			} else if (!PlayerPrefs.HasKey ("Open19")) {
				PlayerPrefs.SetInt ("Open19",1);
				StartCoroutine (ShowTutorail ("open19"));
			}
		}
	}

	/// <summary>
	/// Invoked by name from Start one second after load. It saves tutorialFirstLevel so
	/// CloseTutorial skips the play-button step, and disables dragging. It then starts the
	/// OpenGateFirst popup, which appears after its 2.1 second delay, and the pan to the level 9
	/// gate, whose ReLockLevel and UnLockLevel messages bracket the pan.
	/// </summary>
	void ReadyClickGateTutorial(){
		PlayerPrefs.SetInt ("tutorialFirstLevel",1);
		PlayerPrefs.Save ();
		GetComponent<ScriptMove> ().enabled = false;
	
		StartCoroutine (ShowTutorail ("OpenGateFirst"));
		clickContinueTutorial = true;
		StartCoroutine(RefocusToNextLevel ("Extra_Level_9#Gate"));
	}
	/// <summary>
	/// Differs from ReadyClickGateTutorial in the step it opens and in the StopCoroutine call made
	/// before it.
	/// </summary>
	void ReadyOpenGateTutorial(){
		PlayerPrefs.SetInt ("tutorialFirstLevel",1);
		PlayerPrefs.Save ();
		StopCoroutine ("ShowTutorail");
		GetComponent<ScriptMove> ().enabled = false;
		StartCoroutine (ShowTutorail ("GateTutorialOpen"));
		clickContinueTutorial = true;
		StartCoroutine(RefocusToNextLevel ("Extra_Level_9#Gate"));
	}
	/// <summary>
	/// Starts the teleport step and the pan to Teleport_20. Setting clickContinueTutorial here lets
	/// the step's automatic close after 5 seconds continue the CloseTutorial chain.
	/// </summary>
	void TeleportTutorial(){
		StartCoroutine (ShowTutorail ("TeleportTutorial"));
		clickContinueTutorial = true;
		StartCoroutine(RefocusToNextLevel ("Teleport_20"));
	}
	/// <summary>
	/// Runs three stages in order: tutorial scheduling, camera placement with the view rectangles,
	/// and an optional pan to the next level.
	/// </summary>
	void Start () {
		// Tutorials run only when neither the saved DisableTutorial key nor
		// GlobalVariables.disableTutorial is set. At most one entry is scheduled: the first whose
		// key is unsaved and whose level has exactly one star. Invoke delays it by one second.
		if (!PlayerPrefs.HasKey ("DisableTutorial") && !GlobalVariables.disableTutorial) {
			if (!PlayerPrefs.HasKey ("GateTutorialFirst") && LevelsManager.activeObject.levelsList ["Level_9"].starsNumber == 1) {
				tutorialShowing = true;
				Invoke ("ReadyClickGateTutorial", 1f);
			} else if (!PlayerPrefs.HasKey ("GateTutorialOpen") && LevelsManager.activeObject.levelsList ["Level_10"].starsNumber == 1) {
				tutorialShowing = true;
				Invoke ("ReadyOpenGateTutorial", 1f);
			} else if (!PlayerPrefs.HasKey ("TeleportTutorial") && LevelsManager.activeObject.levelsList ["Level_20"].starsNumber == 1) {
				tutorialShowing = true;
				Invoke ("TeleportTutorial", 1f);
			}
		}
		// On the main map the cave and oblivion holders are hidden. The camera parent keeps its z
		// and moves over the object for LoadLevel, unless focusOnLevel is set or a story is
		// active.
		if (!insideCave && !insideOblivion) {
			caveHolder.SetActive (false);
			oblivionHolder.SetActive (false);
			if (!MyNamespace.InGameManager.LoadLevel.Contains ("Enemy") && !MyNamespace.InGameManager.LoadLevel.Contains ("Gate")) {
				if (!focusOnLevel && !activeObject.storyActive) {
					transform.parent.transform.position = new Vector3 (GameObject.Find (MyNamespace.InGameManager.LoadLevel).transform.position.x, GameObject.Find (MyNamespace.InGameManager.LoadLevel).transform.position.y, transform.parent.transform.position.z);
					MapSceneScript.moved = true;
				}
			} else if (MyNamespace.InGameManager.LoadLevel.Contains ("Gate")) {
				if (!focusOnLevel && !activeObject.storyActive) {
					// For gate loads the marker name is built from the second underscore-separated
					// part of LoadLevel, trying #Gate, then #Cave, then #Portal. For example, a
					// second part of 9 looks up Extra_Level_9#Gate first. If none of the three
					// exists, the final Find returns null and the .transform access throws.
					string type = "Gate";
					if (GameObject.Find ("Extra_Level_" + MyNamespace.InGameManager.LoadLevel.Split ('_') [1] + "#" + type) == null) {
						type = "Cave";
					}
					if (GameObject.Find ("Extra_Level_" + MyNamespace.InGameManager.LoadLevel.Split ('_') [1] + "#" + type) == null) {
						type = "Portal";
					}
					transform.parent.transform.position = new Vector3 (GameObject.Find ("Extra_Level_" + MyNamespace.InGameManager.LoadLevel.Split ('_') [1] + "#" + type).transform.position.x, GameObject.Find ("Extra_Level_" + MyNamespace.InGameManager.LoadLevel.Split ('_') [1] + "#" + type).transform.position.y, transform.parent.transform.position.z);
					MapSceneScript.moved = true;
				}
			} else if (MyNamespace.InGameManager.LoadLevel.Contains ("Enemy")) {
				if (!focusOnLevel && !activeObject.storyActive) {
					// Enemy loads move the camera only when their object is found.
					if (GameObject.Find (MyNamespace.InGameManager.LoadLevel) != null) {
						transform.parent.transform.position = new Vector3 (GameObject.Find (MyNamespace.InGameManager.LoadLevel).transform.position.x, GameObject.Find (MyNamespace.InGameManager.LoadLevel).transform.position.y, transform.parent.transform.position.z);
						MapSceneScript.moved = true;
					}
				}
			}
			// viewRectHide is the camera's view enlarged 1.2 times on each axis and centred on the
			// camera. viewRectShow is 0.9 times the width but only 0.8 times the height, with its
			// bottom offset by 0.9, so it sits below centre. Example: orthographicSize 5 and
			// aspect 2 at (0, 0) give hide (-12, -6, 24, 12) and show (-9, -4.5, 18, 8), whose top
			// edge is at 3.5. Both are computed once, after the parent has moved.
			viewRectHide = new Rect (transform.position.x - GetComponent<Camera> ().orthographicSize * GetComponent<Camera> ().aspect * 1.2f, transform.position.y - GetComponent<Camera> ().orthographicSize * 1.2f, GetComponent<Camera> ().orthographicSize * GetComponent<Camera> ().aspect * 2f * 1.2f, GetComponent<Camera> ().orthographicSize * 2f * 1.2f);
			viewRectShow = new Rect (transform.position.x - GetComponent<Camera> ().orthographicSize * GetComponent<Camera> ().aspect * 0.9f, transform.position.y - GetComponent<Camera> ().orthographicSize * 0.9f, GetComponent<Camera> ().orthographicSize * GetComponent<Camera> ().aspect * 2f * 0.9f, GetComponent<Camera> ().orthographicSize * 2f * 0.8f);
		} else{
			// Inside a cave or oblivion area the camera parent moves to Level_<n>, where n is the
			// second part of LoadLevel. The rectangles are then built around that area's own
			// camera.
			if (insideCave) {
				if (!focusOnLevel && !activeObject.storyActive) {
					transform.parent.transform.position = new Vector3 (GameObject.Find ("Level_" + MyNamespace.InGameManager.LoadLevel.Split ('_') [1]).transform.position.x, GameObject.Find ("Level_" + MyNamespace.InGameManager.LoadLevel.Split ('_') [1]).transform.position.y, transform.parent.transform.position.z);
					MapSceneScript.moved = true;
				}
				viewRectHide = new Rect (caveCamera.transform.position.x - caveCamera.orthographicSize * GetComponent<Camera> ().aspect * 1.2f, caveCamera.transform.position.y - caveCamera.orthographicSize * 1.2f, caveCamera.orthographicSize * caveCamera.aspect * 2f * 1.2f, caveCamera.orthographicSize * 2f * 1.2f);
				viewRectShow = new Rect (caveCamera.transform.position.x - caveCamera.orthographicSize * caveCamera.aspect * 0.9f, caveCamera.transform.position.y - caveCamera.orthographicSize * 0.9f, caveCamera.orthographicSize * caveCamera.aspect * 2f * 0.9f, caveCamera.orthographicSize * 2f * 0.8f);
			} else {
				if (!focusOnLevel && !activeObject.storyActive) {
					transform.parent.transform.position = new Vector3 (GameObject.Find ("Level_" + MyNamespace.InGameManager.LoadLevel.Split ('_') [1]).transform.position.x, GameObject.Find ("Level_" + MyNamespace.InGameManager.LoadLevel.Split ('_') [1]).transform.position.y, transform.parent.transform.position.z);
					MapSceneScript.moved = true;
				}
				viewRectHide = new Rect (oblivionCamera.transform.position.x - oblivionCamera.orthographicSize * GetComponent<Camera> ().aspect * 1.2f, oblivionCamera.transform.position.y - oblivionCamera.orthographicSize * 1.2f, oblivionCamera.orthographicSize * oblivionCamera.aspect * 2f * 1.2f, oblivionCamera.orthographicSize * 2f * 1.2f);
				viewRectShow = new Rect (oblivionCamera.transform.position.x - oblivionCamera.orthographicSize * oblivionCamera.aspect * 0.9f, oblivionCamera.transform.position.y - oblivionCamera.orthographicSize * 0.9f, oblivionCamera.orthographicSize * oblivionCamera.aspect * 2f * 0.9f, oblivionCamera.orthographicSize * 2f * 0.8f);

			}
		}
		// Applies after a plain level other than Level_0 that has exactly one star, and only while
		// clickContinueTutorial is false. The next name adds one to the last number: Level_7 gives
		// Level_8, and Level_16_1 gives Level_16_2. A non-numeric part makes int.Parse throw.
		if (!MyNamespace.InGameManager.LoadLevel.Contains ("Enemy") && !MyNamespace.InGameManager.LoadLevel.Contains ("Gate") && MyNamespace.InGameManager.LoadLevel != "Level_0") {
			if (LevelsManager.activeObject.levelsList [MyNamespace.InGameManager.LoadLevel].starsNumber == 1 && !clickContinueTutorial) {

				string refocusLevelName = string.Empty;
				if (MyNamespace.InGameManager.LoadLevel.Split ('_').Length == 2) {
					refocusLevelName = "Level_" + (int.Parse(MyNamespace.InGameManager.LoadLevel.Split ('_') [1]) + 1).ToString ();	
				} else {
					refocusLevelName = "Level_" + MyNamespace.InGameManager.LoadLevel.Split ('_') [1] + "_" + (int.Parse(MyNamespace.InGameManager.LoadLevel.Split ('_') [2]) + 1).ToString ();
				}
				// The pan starts only when the next name is a known level with zero stars and the
				// view is on the main map. If that level's object is missing, the pan targets the
				// current level instead.
				if (LevelsManager.activeObject.levelsList.ContainsKey (refocusLevelName)) {
					if (!insideCave && !insideOblivion) {
						if (LevelsManager.activeObject.levelsList [refocusLevelName].starsNumber == 0) {
							if (GameObject.Find (refocusLevelName) != null) {
							StartCoroutine (RefocusToNextLevel (refocusLevelName));
							} else {
								StartCoroutine (RefocusToNextLevel (MyNamespace.InGameManager.LoadLevel));
							}
						}
					}
				}


			}
		}
	}
	/// <summary>
	/// Does nothing when lvl names no active object. Otherwise it sends ReLockLevel, waits one
	/// second, then moves the camera in use at 9 units per second while keeping its z; the oblivion
	/// camera is chosen if both area flags are set. It sets moved on every frame. MoveTowards lands
	/// exactly on the target once it is within one step, so the loop ends; for example, 18 units
	/// take about two seconds.
	/// </summary>
	IEnumerator RefocusToNextLevel(string lvl){
		GameObject gmObject = GameObject.Find (lvl);
		if (gmObject != null) {
			gmObject.SendMessage ("ReLockLevel", SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds (1f);

			Transform cameraToMove = null;
			cameraToMove = GetComponent<Camera> ().transform;
			Vector3 toObject = gmObject.transform.position;
			if (insideCave) {
				cameraToMove = caveCamera.transform;
			} 
			if (insideOblivion) {
				cameraToMove = oblivionCamera.transform;
			}
			toObject = new Vector3 (toObject.x, toObject.y, cameraToMove.position.z);
			while (toObject != cameraToMove.position) {
				cameraToMove.position = Vector3.MoveTowards (cameraToMove.position, toObject, 9f * Time.deltaTime);
				yield return null;
				MapSceneScript.moved = true;
			}
			// The particle is placed one unit along +z from the target, and UnLockLevel is sent
			// only after the camera arrives.
			unlockLevelParticle.transform.position = toObject + Vector3.forward;
			unlockLevelParticle.Play ();
			gmObject.SendMessage ("UnLockLevel", SendMessageOptions.DontRequireReceiver);
			MapSceneScript.moved = true;
		}
	}
	/// <summary>
	/// Toggles zoom first, then starts RefocusToNextLevel with the given point instead of an object
	/// name.
	/// </summary>
	public void FocusCameraToPoint(Vector3 mousePosition){
		ZoomToggle ();
			StartCoroutine (RefocusToNextLevel (mousePosition));
	}




}
