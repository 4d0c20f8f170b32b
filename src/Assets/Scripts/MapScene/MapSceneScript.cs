/*
 * Drives the map scene's camera, popups and the hand-off into a game level. LoadLevel and
 * LoadNewLevel write the chosen name to InGameManager.LoadLevel, fill the transition panel, and
 * after 1.3 seconds Load switches to the "eMapToGame" scene. ZoomToggle, ExitedCave and
 * RefocusToNextLevel share the insideCave, insideOblivion, exitingCave, zoomOutBool and moved
 * flags. Coroutines and delayed calls are started by string name, so renaming ExitedCave,
 * PopulateLevelInfosCoroutine, Load or Check breaks them without a compile error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public partial class MapSceneScript : MonoBehaviour
{
	/// <summary>
	/// Glides the active camera over the clicked point at 30 units per second. The screen point is
	/// always converted with this object's own Camera, even when the cave or oblivion camera moves;
	/// if both flags are set, the oblivion camera wins.
	/// </summary>
	private IEnumerator RefocusToNextLevel(Vector3 mousePosition)
	{
		Transform cameraToMove = GetComponent<Camera>().transform;
		Vector3 toObject = GetComponent<Camera>().ScreenToWorldPoint(mousePosition);

		if (insideCave)
			cameraToMove = caveCamera.transform;

		if (insideOblivion)
			cameraToMove = oblivionCamera.transform;

		// Keeps the moving camera's own depth so only x and y change and the loop can reach its
		// target.
		toObject = new Vector3(toObject.x, toObject.y, cameraToMove.position.z);

		// MoveTowards lands exactly on the target, so this equality ends the loop; moved is set
		// after every frame and once more at the end, even if the camera was already there.
		while (toObject != cameraToMove.position)
		{
			cameraToMove.position = Vector3.MoveTowards(cameraToMove.position, toObject, 30f * Time.deltaTime);

			yield return null;

			moved = true;
		}

		moved = true;
	}

	private void PopulateLevelInfos()
	{
		StartCoroutine("PopulateLevelInfosCoroutine");
	}

	private void PopulateKingOfTheHill()
	{
		PlaySound("openScrollSound");

		// Fixed child-index path into the popup prefab; reordering its children breaks this and
		// the label lookups below.
		Transform listeHolder = GameObject.Find("PopUpKingOfTheHill").transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0);

		Extensions.Text(listeHolder.parent.parent.GetChild(2)).text = LanguageManager.kingOfTheRegionText;
		Extensions.Text(listeHolder.parent.parent.parent.GetChild(1).GetChild(1)).text = LanguageManager.mostHighScoresText;

		List<KingOfTheHillSingleScript.info> _lista = GameObject.Find(hill).GetComponent<KingOfTheHillSingleScript>().finalLista;

		int count = 0;

		foreach (KingOfTheHillSingleScript.info info in _lista)
		{
			GameObject card;

			// Existing cards are reused by index; extra ones are cloned from the "CardForHill"
			// resource and placed on the previous card.
			if (listeHolder.childCount > count)
				card = listeHolder.GetChild(count).gameObject;
			else
			{
				card = Instantiate(Resources.Load("CardForHill")) as GameObject;
				card.transform.parent = listeHolder;
				card.transform.localScale = Vector3.one;
				card.GetComponent<RectTransform>().position = listeHolder.GetChild(count - 1).GetComponent<RectTransform>().position;
			}

			string userName = string.Empty;
			Sprite userSprite = null;

			// Ids map to players: 0 is the enemy with the sheep sprite, 1 the local user, and 2
			// and up index FriendsList at id - 2, so id 4 reads FriendsList[2]. With App42 off,
			// ids from 2 up get an empty name and no sprite.
			if (info.id == 0)
			{
				userName = GlobalVariables.enemyName;
				userSprite = sheepTexture;
			}
			else if (info.id == 1)
			{
				if (!App42Manager.Instance.InUsage)
				{
					userName = "User";
					userSprite = defaultUserSprite;
				}
				else
				{
					userName = App42Manager.Instance.userName;

					if (App42Manager.Instance.userSprite != null)
						userSprite = App42Manager.Instance.userSprite;
					else
						userSprite = defaultUserSprite;
				}
			}
			else if (App42Manager.Instance.InUsage)
			{
				userName = App42Manager.Instance.FriendsList[info.id - 2].name;
				userSprite = App42Manager.Instance.FriendsList[info.id - 2].sprite;
			}

			Extensions.Text(card.transform.GetChild(0).GetChild(0)).text = userName;
			Extensions.Text(card.transform.GetChild(1).GetChild(0)).text = (count + 1).ToString();
			Extensions.Image(card.transform.GetChild(1).GetChild(1)).sprite = userSprite;
			// Shows the score against the number of levels in the region, inclusive: startLevel 10
			// and lastLevel 14 with val 3 gives "3/5".
			Extensions.Text(card.transform.GetChild(2).GetChild(0)).text = string.Concat(info.val, "/",
				1 + GameObject.Find(hill).GetComponent<KingOfTheHillSingleScript>().lastLevel - GameObject.Find(hill).GetComponent<KingOfTheHillSingleScript>().startLevel);

			count++;
		}

		// Deletes cards left over from a longer earlier list but always keeps the first child,
		// even for an empty list.
		for (count = Mathf.Max(count, 1); count < listeHolder.childCount; count++)
			Destroy(listeHolder.GetChild(count).gameObject);
	}

	private IEnumerator PopulateLevelInfosCoroutine()
	{
		// Waits one frame before looking up the "Levels" holder.
		yield return null;

		Transform levelHolder = GameObject.Find("Levels").transform;

		for (int i = 0; i < levelHolder.childCount; i++)
		{
			// Only children whose name has exactly one underscore, like "Level_12", get a marker,
			// labelled "12"; three frames pass before each one is created.
			if (levelHolder.GetChild(i).name.Split(new char[] { '_' }).Length == 2)
			{
				yield return null;
				yield return null;
				yield return null;

				GameObject lvlInfo = Instantiate<GameObject>(levelInfo);
				lvlInfo.transform.parent = levelHolder.GetChild(i);
				lvlInfo.transform.localPosition = Vector3.zero;
				lvlInfo.transform.localScale = Vector3.one;

				string help = levelHolder.GetChild(i).name.Split(new char[] { '_' })[1];

				lvlInfo.transform.GetChild(0).GetComponent<TextMesh>().text = help;
				lvlInfo.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = ReturnGameTypeSprite(help);
			}
		}
	}

	/// <summary>
	/// Maps the level's levelType to an icon in typeOfGames; the InTurns and InTime variants share
	/// one, Dig and Battle both use index 6, and an unknown type or a failed lookup falls back to
	/// index 0.
	/// </summary>
	public Sprite ReturnGameTypeSprite(string type)
	{
		try
		{
			switch (LevelsManager.activeObject.levelsList["Level_" + type].levelType)
			{
				case "ScoreInTurns":
				case "ScoreInTime":
					return typeOfGames[0];
			
				case "BringDownInTurns":
				case "BringDownInTime":
					return typeOfGames[1];
			
				case "CollectInTurns":
				case "CollectInTime":
					return typeOfGames[2];
			
				case "JellyInTurns":
				case "JellyInTime":
					return typeOfGames[3];
			
				case "RocketInTurns":
				case "RocketInTime":
					return typeOfGames[4];
			
				case "BalanceInTurns":
				case "BalanceInTime":
					return typeOfGames[5];
			
				case "DigInTurns":
				case "DigInTime":
					return typeOfGames[6];
			
				case "BattleInTurns":
				case "BattleInTime":
					return typeOfGames[6];
			
				case "Multiple":
					return typeOfGames[7];
			
				case "Daily":
					return typeOfGames[8];
			
				default:
					return typeOfGames[0];
			}
		}
		catch
		{
			return typeOfGames[0];
		}
	}

	public void SpeedUpStory()
	{
		if (SoundManager.SoundOn)
		{
			// Starts the fast track at a fifth of the story's position to match the 5x speed, e.g.
			// 20 seconds in becomes 4 seconds.
			float storyTime = GameObject.Find("storySound").GetComponent<AudioSource>().time / 5.0f;

			GameObject.Find("storySpeedSound").GetComponent<AudioSource>().time = storyTime;
			GameObject.Find("storySpeedSound").GetComponent<AudioSource>().Play();
			GameObject.Find("storySound").GetComponent<AudioSource>().Stop();
		}

		// Toggles the camera clip and both story animators between 1x and 5x; ButtonHolder is
		// hidden either way.
		if (isSpeedStory)
        {
			isSpeedStory = false;
			GetComponent<Animation>()["KameraMapStory"].speed = 1f;

			GameObject.Find("IntroStory").GetComponent<Animator>().speed = 1.0f;
			GameObject.Find("IntroStory3D").GetComponent<Animator>().speed = 1.0f;
			GameObject.Find("ButtonHolder").SetActive(false);
		}
		else
        {
			GameObject.Find("ButtonHolder").SetActive(false);

			isSpeedStory = true;
			GetComponent<Animation>()["KameraMapStory"].speed = 5f;

			GameObject.Find("IntroStory").GetComponent<Animator>().speed = 5.0f;
			GameObject.Find("IntroStory3D").GetComponent<Animator>().speed = 5.0f;
		}
	}

	public void SendGift(string id)
	{
		App42Manager.Instance.SendGift(id);

		// Disables the button, its image and its label for this id after sending, then plays the
		// animation on the parent's child 5.
		Extensions.Button(GameObject.Find("Button_" + id)).enabled = false;
		Extensions.Image(GameObject.Find("Button_" + id)).enabled = false;
		Extensions.Text(GameObject.Find("Button_" + id).transform.GetChild(0)).enabled = false;
		GameObject.Find("Button_" + id).transform.parent.GetChild(5).GetComponent<Animation>().Play();
	}

	public void LoadLevel(string level)
	{
		// Level names are "prefix_rest"; the split limit of 2 keeps the rest whole, and its
		// underscores become slashes, so "Level_3_2" shows "3/2".
		MyNamespace.InGameManager.LoadLevel = level;

        levelTransition.SetActive(true);
        levelTransition.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite =
			 topBackgroundSprites[MyNamespace.InGameManager.backgroundType];

        levelTransition.transform.GetChild(1).GetChild(1).GetComponent<Image>().sprite =
             LevelInfoPoolManager.activeObject.SpriteForStars(MyNamespace.InGameManager.LoadLevel);

		levelTransition.transform.GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().text = LanguageManager.levelText;

		levelTransition.transform.GetChild(3).GetComponent<Text>().text = LanguageManager.loadingText;

        levelTransition.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text =
			MyNamespace.InGameManager.LoadLevel.Split(new char[] { '_' }, 2)[1].Replace("_", "/");

		// The delay leaves the transition panel on screen before the scene loads.
		Invoke("Load", 1.3f);
    }

    private void Load()
    {
		Application.LoadLevel("eMapToGame");
    }

	private IEnumerator ExitedCave()
	{
		// Holds the zoom button hidden and exitingCave set for 1.55 seconds; moved is raised one
		// frame after they reset.
		yield return new WaitForSeconds(1.55f);

		buttonZoom.SetActive(true);
		exitingCave = false;

		yield return null;

		moved = true;
	}

    public void ZoomToggle()
	{
        // The cave and oblivion branches differ only in the holder and camera object; both hide
        // the exit button, start ExitedCave, restore the quest button if showQuest, and play
        // ZoomIn.
        if (insideCave)
        {
			insideCave = false;

            buttonExitCave.SetActive(false);

			exitingCave = true;
			StartCoroutine("ExitedCave");

            if (showQuest)
				ButtonQuest.SetActive(true);

			caveHolder.SendMessage("GoToCaveStart");
			GameObject.Find("CaveKameraH").GetComponent<ScriptMove>().enabled = false;

            GetComponent<Animation>().Play("ZoomIn");
        }
        else if (insideOblivion)
        {
			insideOblivion = false;

            buttonExitCave.SetActive(false);

			exitingCave = true;
			StartCoroutine("ExitedCave");

            if (showQuest)
				ButtonQuest.SetActive(true);

			oblivionHolder.SendMessage("GoToCaveStart");
			GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>().enabled = false;

            GetComponent<Animation>().Play("ZoomIn");
        }
        else
        {
			if (SoundManager.SoundOn)
			{
				GameObject.Find("clickSound").GetComponent<AudioSource>().Play();
			}

			// zoomOutBool is true while the map is zoomed out; it flips at the end of this branch.
			if (zoomOutBool)
			{
				moved = true;

				GetComponent<Animation>().Play("ZoomIn");
			}
			else
			{
				// keepInside is set now and again 0.31 seconds later through Check.
				Invoke("Check", 0.31f);
				GetComponent<ScriptMove>().keepInside = true;

				GetComponent<Animation>().Play("ZoomOut");
			}

			zoomOutBool = !zoomOutBool;
        }
	}

    private void Check()
    {
        GetComponent<ScriptMove>().keepInside = true;
	}

	public void LoadNewLevel()
	{
		if (clickContinueTutorial)
		{
			// The tutorial is marked finished in PlayerPrefs and saved before it is closed.
			clickContinueTutorial = false;

			PlayerPrefs.SetInt("tutorialFirstLevel", 1);
			PlayerPrefs.Save();

			CloseTutorial();
		}

		if (SoundManager.SoundOn)
		{
			GameObject.Find("openTransitionSound").GetComponent<AudioSource>().Play();
		}

		MyNamespace.InGameManager.LoadLevel = selectedLevel;
		// Each level started from the map resets resourcesType to 0.
		MyNamespace.InGameManager.resourcesType = 0;

		levelTransition.SetActive(true);
		levelTransition.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite =
			topBackgroundSprites[MyNamespace.InGameManager.backgroundType];

		levelTransition.transform.GetChild(3).GetComponent<Text>().text = LanguageManager.loadingText;

		// Names containing "Enemy" or "Gate" count as fights: no star sprite is set, the label
		// reads fightText, and only the second underscore segment is shown, so "Enemy_5_x" shows
		// "5".
		bool isNormalLevel = !selectedLevel.Contains("Enemy") && !selectedLevel.Contains("Gate");

		if (isNormalLevel)
		{
			levelTransition.transform.GetChild(1).GetChild(1).GetComponent<Image>().sprite =
				LevelInfoPoolManager.activeObject.SpriteForStars(MyNamespace.InGameManager.LoadLevel);

			levelTransition.transform.GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().text = LanguageManager.levelText;

			levelTransition.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text =
				MyNamespace.InGameManager.LoadLevel.Split(new char[] { '_' }, 2)[1].Replace("_", "/");
		}
		else
		{
			levelTransition.transform.GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().text = LanguageManager.fightText;

			levelTransition.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text =
				MyNamespace.InGameManager.LoadLevel.Split(new char[] { '_' })[1];
		}

		Invoke("Load", 1.3f);
	}
}
