/*
 * Handles the map scene's music crossfade, scripted tutorial and story steps, quest events, the
 * pause, shop and resource panels, the gate currency lookups, and opening caves. Story steps are
 * chained by Invoke with method names as strings and by coroutines, and most of them end by
 * clearing tutorialShowing. New events get an id from EventManager, which also bumps the static
 * eventID and saves it in PlayerPrefs. UI text is written through fixed GetChild index paths, so
 * reordering children in those prefabs changes which element each line writes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using MyNamespace;

public partial class MapSceneScript : MonoBehaviour {

    /// <summary>
    /// Waits one frame, then looks up the sources, so the lookups run on the next frame. The target
    /// volume sV is musicToPass's volume at that moment. The source to stop is the first one found
    /// among musicRegular, musicRegular2 and musicBoss, in that order. The fade-out starts at once.
    /// The fade-in starts only from the 16th loop pass. Both move at one volume unit per second of
    /// deltaTime, so a full fade from 1 to 0 takes about one second.
    /// </summary>
    private IEnumerator StartMusicTransition()
    {
        yield return null;
        AudioSource toPlay = GameObject.Find("musicToPass").GetComponent<AudioSource>();
        AudioSource toStop = null;
        float sV = toPlay.volume;
        if (GameObject.Find("musicRegular") != null){
            toStop= GameObject.Find("musicRegular").GetComponent<AudioSource>();
        }
        else if (GameObject.Find("musicRegular2") != null)
        {
            toStop = GameObject.Find("musicRegular2").GetComponent<AudioSource>();
        }
        else if (GameObject.Find("musicBoss") != null)
        {
            toStop = GameObject.Find("musicBoss").GetComponent<AudioSource>();
        }
        yield return null;

        int stt = 0;
        // The new track starts silent and is raised back to its own earlier volume, so the
        // inspector volume of musicToPass acts as the fade target.
        toPlay.volume = 0;
        toPlay.Play();

        // Keeps running until the new track reaches sV and the old one reaches 0, whichever
        // finishes last.
        while (toPlay.volume < sV || toStop.volume > 0)
        {
            if (toStop.volume > 0)
            {
                toStop.volume = Mathf.MoveTowards(toStop.volume, 0, Time.deltaTime);
            }
            stt++;
            // stt counts loop frames. The first 15 passes only fade out, which staggers the
            // fade-in behind the fade-out.
            if (stt > 15)
            {
                toPlay.volume = Mathf.MoveTowards(toPlay.volume, sV, Time.deltaTime);
            }
            yield return null;

        }
        // Removes the whole GameObject of the old music, not just its AudioSource, once it is
        // silent.
        Destroy(toStop.gameObject);
    }

    /// <summary>
    /// Finds the position in unlockablePositions whose "Level_" + entry equals
    /// InGameManager.LoadLevel, and uses that index in the parallel unlockable sprite array. For
    /// example, with entries {"5","12"} and LoadLevel "Level_12", the loop breaks with a = 1, so
    /// unlockable[1] is shown.
    /// </summary>
    private void TellHimAboutRewards()
    {
        canvasRef.TellHimAboutTheRewards();
       int a= 0;
		foreach (string s in unlockablePositions)
		{
			if (InGameManager.LoadLevel == "Level_" + s)
			{
				break;
			}
			a++;
		}
		Sprite chestEndOn = unlockable[a];
		// Writes the chosen sprite into a fixed child path of the PopUpDefeatBoss popup.
		// GameObject.Find only sees active objects, so the popup must be active here.
		GameObject.Find("PopUpDefeatBoss").transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Image>().sprite=chestEndOn;
    }

	/// <summary>
	/// Clears the flag that the other story and tutorial steps also clear when they finish.
	/// </summary>
	public void FinishTutorialBlock()
    {
        tutorialShowing = false;
		
    }

    /// <summary>
    /// Freezes ScriptMove on this object while the tutorial hint for Level_16_2 shows and the
    /// camera is focused on that level.
    /// </summary>
    private void CloserToSword()
    {
        this.transform.GetComponent<ScriptMove>().enabled = false;
        StartCoroutine(ShowTutorail("click16_2"));
        StartCoroutine(FocusCameraOnObject(GameObject.Find("Level_16_2").transform.position));
    }

    /// <summary>
    /// Same pattern as CloserToSword, but the hint and the camera focus target Chest#16_2.
    /// </summary>
    private void PickTheSword()
    {
        this.transform.GetComponent<ScriptMove>().enabled = false;
        StartCoroutine(ShowTutorail("Chest#16_2"));
        StartCoroutine(FocusCameraOnObject(GameObject.Find("Chest#16_2").transform.position));
    }

    /// <summary>
    /// Picks a camera target in order of preference: the Extra_Level_16 gate, then the chest, and
    /// if neither exists the tutorial is marked done. After that it adds a "Sword" weapon event
    /// unless one is already active.
    /// </summary>
    private void TellHimAboutTheSword()
    {
        StartCoroutine(ShowTutorail("Open16Gate"));
        clickContinueTutorial = true;

        if (SoundManager.SoundOn)
        {
            GameObject.Find("openScrollSound").GetComponent<AudioSource>().Play();
        }
        canvasRef.TellHimAboutTheSword();
        if (GameObject.Find("Extra_Level_16#Gate") != null)
        {
            StartCoroutine(FocusCameraOnObject(GameObject.Find("Extra_Level_16#Gate").transform.position));
            // ScriptMove is disabled only in the gate branch. When focusing on the chest, camera
            // movement stays enabled.
            this.transform.GetComponent<ScriptMove>().enabled = false;
        }
        else if (GameObject.Find("Chest#16_2") != null)
        {
            StartCoroutine(FocusCameraOnObject(GameObject.Find("Chest#16_2").transform.position));
        }
        else
        {
            tutorialShowing = false;
        }


		// Duplicate guard. Calling this method again while a "Sword" event is active adds nothing
		// and skips the quest refresh.
		bool existsEvent = false;
		foreach (EventScript e in EventManager.activeObject.activeEvents)
		{
			if (e.whatsNeeded == "Sword")
			{
				existsEvent = true;
			}
		}

		if (!existsEvent)
		{
			EventScript eve = new EventScript();
			eve.activeObj = true;
			eve.eventDescription = "tellHimAboutSwordText";
			eve.eventType = GameEventTypeEnum.Weapon;
			eve.whatsNeeded = "Sword";
			// The id comes from ReturnID. The static counter is then advanced and stored under the
			// PlayerPrefs key "eventID". PlayerPrefs.Save below writes it to disk together with
			// the added event.
			eve.id = EventManager.activeObject.ReturnID();
			EventManager.eventID++;
			PlayerPrefs.SetInt("eventID", EventManager.eventID);
			eve.rewardType = "Item";
			eve.rewardNumber = 1;
			eve.objectName = "Chest=$=16_2";
			EventManager.activeObject.AddEvent(eve);
			PlayerPrefs.Save();

			// Refreshes the quest list after the new event is added.
			SetQuests(string.Empty, true);
		}
    }

    /// <summary>
    /// First story beat. It plays the camera clip KameraStoryOne, hides the minions group and fires
    /// trigger "story2" on the first story holder. Troll1Finish runs 3.3 seconds later. Invoke
    /// looks the method up by its string name, so renaming Troll1Finish breaks this call without a
    /// compile error.
    /// </summary>
    private void RunTrolls1()
    {
        GetComponent<Animation>().Play("KameraStoryOne");
        minionsWithDog.SetActive(false);
        storyHolder[0].SetActive(true);
        storyHolder[0].GetComponent<Animator>().SetTrigger("story2");
        Invoke("Troll1Finish", 3.3f);
    }

    /// <summary>
    /// Hides children 1 and 2 under Level_189's first grandchild, which BeBigFinish had switched.
    /// It then plays KameraStory3, shows the end animation and completes "Main2", the same string
    /// Troll3Finish uses for the event it creates.
    /// </summary>
    private void EndOfStory() {
        GameObject.Find("Level_189").transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(false);
        GameObject.Find("Level_189").transform.GetChild(0).GetChild(0).GetChild(2).gameObject.SetActive(false);
        GetComponent<Animation>().Play("KameraStory3");
        endGameAnimation.SetActive(true);
        EventManager.activeObject.CompleateEvent("Main2");
       
    }

    /// <summary>
    /// Ends story one. IntroStory3D is found by name, and Find only returns active objects, so this
    /// relies on it still being active when the invoke fires. The minions come back at a fixed
    /// world position.
    /// </summary>
    private void Troll1Finish()
    {
        GameObject.Find("IntroStory3D").SetActive(false);
        minionsWithDog.transform.position = new Vector3(-3.86f, 8.52f, -0.32f);
        minionsWithDog.SetActive(true);
        if (ButtonQuest != null)
        {
            // Quest button is optional here. When it is set, its first child's animation plays to
            // draw attention.
            ButtonQuest.transform.GetChild(0).GetComponent<Animation>().Play();
        }
        tutorialShowing = false;
    }

    /// <summary>
    /// Second story beat. Troll2Finish and TrollsAppearBig are both scheduled 5.5 seconds out, and
    /// each touches different objects.
    /// </summary>
    private void RunTrolls2()
    {
        GetComponent<Animation>().Play("KameraStory1");
        minionsWithDog.SetActive(false);
        storyHolder[0].SetActive(true);
        storyHolder[0].GetComponent<Animator>().SetTrigger("story3");
        Invoke("Troll2Finish", 5.5f);
        Invoke("TrollsAppearBig", 5.5f);
    }

    /// <summary>
    /// Turns on the first child of Level_38 and moves the minions next to it while leaving them
    /// inactive, so they stay hidden after the story ends.
    /// </summary>
    private void TrollsAppearBig()
    {
        GameObject.Find("Level_38").transform.GetChild(0).gameObject.SetActive(true);
        minionsWithDog.transform.position = new Vector3(29.56f, 9.061f, 30);
        minionsWithDog.SetActive(false);
    }

    /// <summary>
    /// Unlike Troll1Finish, this does not reactivate minionsWithDog; TrollsAppearBig keeps them
    /// hidden.
    /// </summary>
    private void Troll2Finish(){
        GameObject.Find("IntroStory3D").SetActive(false);
        if (ButtonQuest != null)
        {
            ButtonQuest.transform.GetChild(0).GetComponent<Animation>().Play();
        }
        tutorialShowing = false;
    }

    /// <summary>
    /// Third story beat. It completes the "Main" event immediately, then runs the story4 animation
    /// with the story menu. BeBigFinish fires at 14 seconds and Troll3Finish at 22 seconds, so the
    /// Level_189 swap happens 8 seconds before the story closes.
    /// </summary>
    private void RunTrolls3()
    {
        minionsWithDog.transform.position = new Vector3(18.56f, 54.061f, 30);
        EventManager.activeObject.CompleateEvent("Main");
        GetComponent<Animation>().Play("KameraStory2");
        storyHolder[0].SetActive(true);
        storyHolder[0].GetComponent<Animator>().SetTrigger("story4");
        canvasRef.ShowMenuStory2();
        Invoke("BeBigFinish",14f);
        Invoke("Troll3Finish", 22);
    }

    /// <summary>
    /// Shows child 1 and hides child 2 under Level_189's first grandchild. EndOfStory later hides
    /// both.
    /// </summary>
    private void BeBigFinish() {
        GameObject.Find("Level_189").transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(true);
        GameObject.Find("Level_189").transform.GetChild(0).GetChild(0).GetChild(2).gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the third story. It enables the Level_38 child as TrollsAppearBig does, restores the
    /// minions at the same spot RunTrolls3 used, and registers a "Main2" event.
    /// </summary>
    private void Troll3Finish()
    {
        GameObject.Find("Level_38").transform.GetChild(0).gameObject.SetActive(true);
        canvasRef.CloseMenuStory2();
        storyActive = false;
        GameObject.Find("IntroStory3D").SetActive(false);
        minionsWithDog.transform.position = new Vector3(18.56f, 54.061f, 30);
        minionsWithDog.SetActive(true);
        EventScript eve = new EventScript();
        eve.activeObj = true;
        eve.eventDescription = "saveTheKingdomText";
        eve.eventType = GameEventTypeEnum.Main2;
        eve.whatsNeeded = "Main2";
        eve.id = EventManager.activeObject.ReturnID();
        EventManager.eventID++;
        PlayerPrefs.SetInt("eventID", EventManager.eventID);
        eve.rewardType = "Main2";
        eve.rewardNumber = 1;
        // The event is tied to the minions object by name, so renaming that GameObject changes
        // what the event refers to.
        eve.objectName = minionsWithDog.name;
        EventManager.activeObject.AddEvent(eve);
        PlayerPrefs.Save();
        tutorialShowing = false;
        SetQuests(string.Empty, true);
    }

    /// <summary>
    /// Places the weekly marker from LevelInfoPoolManager on the object named by each weekly
    /// event's objectName. It renames the marker to whatsNeeded + "#" + that object's name.
    /// Vector3.back moves it one unit toward negative z from the target.
    /// </summary>
    private void ShowWeakly() { 
        
        if (EventManager.activeObject.activeEvents == null)
        {
            // A null event list means there is nothing to place.
            return;
        }
        foreach (EventScript ev in EventManager.activeObject.activeEvents)
        {
            if (ev.eventType == GameEventTypeEnum.Weekly)
            {
                GameObject toW = GameObject.Find(ev.objectName);
                GameObject gC = LevelInfoPoolManager.activeObject.weekly;
                gC.transform.position = toW.transform.position + Vector3.back;
                gC.transform.name = ev.whatsNeeded + "#" + toW.name;
            }
        }
    }
	
	/// <summary>
	/// Each call flips paused, and both branches call ShowMenuPause with the new value.
	/// </summary>
	public void PauseButton()
	{
		paused = !paused;
		if (paused)
		{
			PlaySound("clickSound");
			canvasRef.ShowMenuPause(paused);
			// These lookups run after ShowMenuPause(true). Because GameObject.Find only returns
			// active objects, PopUpPause must be active by then for the labels to be localized.
			GameObject.Find("PopUpPause").transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetChild(0).GetComponent<Text>().text = LanguageManager.mainMenuText;
			GameObject.Find("PopUpPause").transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(1).GetChild(0).GetComponent<Text>().text = LanguageManager.quitText;
			GameObject.Find("PopUpPause").transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = LanguageManager.pausedText;

			
		}
		else
		{
			PlaySound("clickSound");
			canvasRef.ShowMenuPause(paused);
			// On resume, the camera is returned only if a level panel was open.
			if (levelOpen){
				ReturnCameraBack();
			}

		}
	}
	
	/// <summary>
	/// Sets the static otherWay flag before the scene load, so the eMainToMap scene can read it
	/// after the switch.
	/// </summary>
	public void BackToMain()
	{
		PlaySound("clickSound");
		MainToMapScript.otherWay = true;
		Application.LoadLevel("eMainToMap");
	}
	
	/// <summary>
	/// Shows the loading overlay first and loads the character scene half a second later through
	/// CharacterScreenLoad, which gives the overlay time to appear.
	/// </summary>
	public void OpenCharacterScreen()
	{
		canvasRef.ShowLoadingInvertory();
		Invoke("CharacterScreenLoad", 0.5f);
	}
	
	private void CharacterScreenLoad()
	{
		Application.LoadLevel("eMapToCharacter");
	}

	/// <summary>
	/// Leaving the game goes through the ad manager's exit interstitial rather than quitting here.
	/// </summary>
	public void Quit(){
        PlaySound("clickSound");
		AdManager.activeObject.ShowExitInterstitial();
	}
	

	/// <summary>
	/// Opens the shop and fills it from localized strings and GlobalVariables prices. Children of
	/// GetChild(3) are the six packs in order: small, medium, large, mega, giga and tera.
	/// </summary>
	public void OpenInApp(){
        inAppOpen = true;
        inappHolder.SetActive(true);
        inappHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = LanguageManager.shopText;
        inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(6).GetChild(2).GetChild(0).GetComponent<Text>().text = LanguageManager.freeCoinsText;
        inappHolder.transform.GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = LanguageManager.backText;
        inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(2).GetChild(2).GetChild(0).GetComponent<Text>().text = LanguageManager.mostPopularText;
        inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(4).GetChild(2).GetChild(0).GetComponent<Text>().text = LanguageManager.bestValueText;
        inappHolder.GetComponent<Animator>().SetBool("IsOpen", true);
        // With the discount ring, the badge under the small pack is shown and each pack amount is
        // multiplied by 1.1. For example, a pack of 200 displays as 220. Without the ring, the
        // amount texts are not touched here.
        if (!PlayerScript.discountRing)
        {
            inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(0).GetChild(3).gameObject.SetActive(false);
        }
        else
        {
            inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(0).GetChild(3).gameObject.SetActive(true);

            inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(0).GetChild(1).GetComponent<Text>().text = (GlobalVariables.smallCoinPack * 1.1f).ToString();
            inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(1).GetComponent<Text>().text = (GlobalVariables.mediumCoinPack * 1.1f).ToString();
            inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(2).GetChild(1).GetComponent<Text>().text = (GlobalVariables.largeCoinPack * 1.1f).ToString();
            inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(3).GetChild(1).GetComponent<Text>().text = (GlobalVariables.megaCoinPack * 1.1f).ToString();
            inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(4).GetChild(1).GetComponent<Text>().text = (GlobalVariables.gigaCoinPack * 1.1f).ToString(); ;
            inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(5).GetChild(1).GetComponent<Text>().text = (GlobalVariables.teraCoinPack * 1.1f).ToString();
        }

        // The remove-ads element sits under the medium pack's child 3 and is hidden once ads are
        // removed.
        if (AdManager.removeAds)
        {
            inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(3).gameObject.SetActive(false);
        }
        else
        {
            inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(3).gameObject.SetActive(true);
            inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(3).GetChild(0).GetComponent<Text>().text = LanguageManager.removeAdsText;
        }

        inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = GlobalVariables.smallCoinPackPrice;
        inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(2).GetChild(0).GetComponent<Text>().text = GlobalVariables.mediumCoinPackPrice;
        // The large and giga price labels sit at child 3 instead of 2, because child 2 of those
        // packs holds the most-popular and best-value tags written above.
        inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(2).GetChild(3).GetChild(0).GetComponent<Text>().text = GlobalVariables.largeCoinPackPrice;
        inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(3).GetChild(2).GetChild(0).GetComponent<Text>().text = GlobalVariables.megaCoinPackPrice;
        inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(4).GetChild(3).GetChild(0).GetComponent<Text>().text = GlobalVariables.gigaCoinPackPrice;
        inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(5).GetChild(2).GetChild(0).GetComponent<Text>().text = GlobalVariables.teraCoinPackPrice;
    
    }
    /// <summary>
    /// Closing only clears the flag and animator bool. inappHolder is not deactivated here.
    /// </summary>
    public void CloseInApp()
    {
        inAppOpen = false;
        inappHolder.GetComponent<Animator>().SetBool("IsOpen", false);
    }

    /// <summary>
    /// Shows the bottom map menu again and clears the King of the Hill flag.
    /// </summary>
    public void CloseKingOfHill()
    {
        canvasRef.ShowMenuMapBottom(true);
        kingOfHillOpen = false;
    }

	/// <summary>
	/// Maps a gate currency name to a sprite index. "Friends", "Invite" and "Login" share index 12
	/// and "Daily" uses 13, so gateCurrency needs at least 14 entries. Any unknown name falls back
	/// to the Bread sprite at index 0.
	/// </summary>
	public Sprite ReturnGateSprite(string type){
		switch(type){
		case "Bread":
			return gateCurrency[0];
		case "Stone":
			return gateCurrency[1];
		case "Fish":
			return gateCurrency[2];
		case "Scroll":
			return gateCurrency[3];
		case "Wood":
			return gateCurrency[4];
		case "Iron":
			return gateCurrency[5];
		case "Crystal":
			return gateCurrency[6];
		case "Potion":
			return gateCurrency[7];
		case "Orb":
			return gateCurrency[8];
		case "Skull":
			return gateCurrency[9];
		case "Stuff":
			return gateCurrency[10];
		case "Star":
			return gateCurrency[11];
		case "Friends":
			return gateCurrency[12];
		case "Invite":
			return gateCurrency[12];
		case "Login":
			return gateCurrency[12];
		case "Daily":
			return gateCurrency[13];
		default:
			return gateCurrency[0];
		}
	}

	/// <summary>
	/// Parallel to ReturnGateSprite, but for localized names. "Stuff" and unknown names both return
	/// the bread text.
	/// </summary>
	public string ReturnGateResourcesText(string type){
		switch(type){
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
		case "Stuff":
			return LanguageManager.breadText;
		case "Star":
			return LanguageManager.starText;
		case "Friends":
			return LanguageManager.friendsText;
		case "Invite":
			return LanguageManager.inviteText;
		case "Login":
			return LanguageManager.loginText;
		case "Daily":
			return LanguageManager.dailyText;
		default:
			return LanguageManager.breadText;
		}
	}
	
	/// <summary>
	/// Plays the AudioSource on the GameObject with this exact name when sound is on. Any exception
	/// is swallowed, so a wrong or inactive name simply plays nothing.
	/// </summary>
	public void PlaySound(string sound){
        try {
            if (SoundManager.SoundOn)
                GameObject.Find(sound).GetComponent<AudioSource>().Play();
        } catch {
        }
	}
	
	/// <summary>
	/// The inventory close animation lives three parents above the character transform.
	/// </summary>
	public void CloseInvertory()
	{
		character.GetComponent<Animator>().SetTrigger("Exit");
	    character.transform.parent.parent.parent.GetComponent<Animation>().Play("STANDInventoryClose");
		PlaySound ("closeInvertorySound");
	}
	
	/// <summary>
	/// Toggles the resources panel. Counts are read and written only when opening; closing just
	/// plays a sound. openRes is flipped at the end in both cases.
	/// </summary>
	public void OpenResources(){
		
		if(!openRes){
			if (SoundManager.SoundOn)
				GameObject.Find("openResourcesSound").GetComponent<AudioSource>().Play();
			GameObject b = GameObject.Find("Bread");
			GameObject s = GameObject.Find("Stone");
			GameObject f = GameObject.Find("Fish");
			// The scroll slot is looked up as "ScrollR", unlike the other nine, which use the
			// plain resource name.
			GameObject sc = GameObject.Find("ScrollR");
			GameObject w = GameObject.Find("Wood");
			GameObject i = GameObject.Find("Iron");
            GameObject c = GameObject.Find("Crystal");
			GameObject p = GameObject.Find("Potion");
			GameObject o = GameObject.Find("Orb");
			GameObject k = GameObject.Find("Skull");

			// A count of -1 hides that resource's icon, its count text and the image under the
			// text. Any other value, including 0, shows all three with the number. The same rule
			// repeats for all ten resources.
			if (ResourcesManager.activeObject.BreadNumber == -1) {
                b.GetComponent<Image>().enabled = false;
				b.transform.GetChild(0).GetComponent<Text>().enabled = false;
                b.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
			} else {
				b.GetComponent<Image>().enabled = true;
				b.transform.GetChild(0).GetComponent<Text>().enabled = true;

                b.transform.GetChild(0).GetComponent<Text>().text = ResourcesManager.activeObject.BreadNumber.ToString();
                b.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            }

			if (ResourcesManager.activeObject.StoneNumber == -1) {
                s.GetComponent<Image>().enabled = false;
                s.transform.GetChild(0).GetComponent<Text>().enabled = false;
                s.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
			} else {
                s.GetComponent<Image>().enabled = true;
                s.transform.GetChild(0).GetComponent<Text>().enabled = true;

                s.transform.GetChild(0).GetComponent<Text>().text = ResourcesManager.activeObject.StoneNumber.ToString();
                s.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            }

            if (ResourcesManager.activeObject.FishNumber == -1) {
                f.GetComponent<Image>().enabled = false;
                f.transform.GetChild(0).GetComponent<Text>().enabled = false;
                f.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
			} else {
                f.GetComponent<Image>().enabled = true;
                f.transform.GetChild(0).GetComponent<Text>().enabled = true;

                f.transform.GetChild(0).GetComponent<Text>().text = ResourcesManager.activeObject.FishNumber.ToString();
                f.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            }

            if (ResourcesManager.activeObject.ScrollNumber == -1) {
                sc.GetComponent<Image>().enabled = false;
                sc.transform.GetChild(0).GetComponent<Text>().enabled = false;
                sc.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
			} else {
                sc.GetComponent<Image>().enabled = true;
                sc.transform.GetChild(0).GetComponent<Text>().enabled = true;

                sc.transform.GetChild(0).GetComponent<Text>().text = ResourcesManager.activeObject.ScrollNumber.ToString();
                sc.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            }

            if (ResourcesManager.activeObject.WoodNumber == -1) {
                w.GetComponent<Image>().enabled = false;

                w.transform.GetChild(0).GetComponent<Text>().enabled = false;
                w.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
			} else {
                w.GetComponent<Image>().enabled = true;
                w.transform.GetChild(0).GetComponent<Text>().enabled = true;

                w.transform.GetChild(0).GetComponent<Text>().text = ResourcesManager.activeObject.WoodNumber.ToString();
                w.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            }

            if (ResourcesManager.activeObject.IronNumber == -1) {
                i.GetComponent<Image>().enabled = false;
                i.transform.GetChild(0).GetComponent<Text>().enabled = false;
                i.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
			} else {
                i.GetComponent<Image>().enabled = true;
                i.transform.GetChild(0).GetComponent<Text>().enabled = true;

                i.transform.GetChild(0).GetComponent<Text>().text = ResourcesManager.activeObject.IronNumber.ToString();
                i.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            }

            if (ResourcesManager.activeObject.CrystalNumber == -1) {
                c.GetComponent<Image>().enabled = false;
                c.transform.GetChild(0).GetComponent<Text>().enabled = false;
                c.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
			} else {
                c.GetComponent<Image>().enabled = true;
                c.transform.GetChild(0).GetComponent<Text>().enabled = true;

                c.transform.GetChild(0).GetComponent<Text>().text = ResourcesManager.activeObject.CrystalNumber.ToString();
                c.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            }

            if (ResourcesManager.activeObject.PotionNumber == -1) {
                p.GetComponent<Image>().enabled = false
                    ;
                p.transform.GetChild(0).GetComponent<Text>().enabled = false;
                p.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
			} else {
                p.GetComponent<Image>().enabled = true;
                p.transform.GetChild(0).GetComponent<Text>().enabled = true;

                p.transform.GetChild(0).GetComponent<Text>().text = ResourcesManager.activeObject.PotionNumber.ToString();
                p.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            }
            if (ResourcesManager.activeObject.OrbNumber == -1) {
                o.GetComponent<Image>().enabled = false;
                o.transform.GetChild(0).GetComponent<Text>().enabled = false;
                o.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
			} else {
                o.GetComponent<Image>().enabled = true;
                o.transform.GetChild(0).GetComponent<Text>().enabled = true;

                o.transform.GetChild(0).GetComponent<Text>().text = ResourcesManager.activeObject.OrbNumber.ToString();
                o.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            }

            if (ResourcesManager.activeObject.SkullNumber == -1) {
                k.GetComponent<Image>().enabled = false;
                k.transform.GetChild(0).GetComponent<Text>().enabled = false;
                k.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
			} else {
				k.GetComponent<Image>().enabled = true;
				k.transform.GetChild(0).GetComponent<Text>().enabled = true;
                
                k.transform.GetChild(0).GetComponent<Text>().text = ResourcesManager.activeObject.SkullNumber.ToString();
                k.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            }
		}
		else {
            if (SoundManager.SoundOn)
                GameObject.Find("closeResourcesSound").GetComponent<AudioSource>().Play();
        }
		// Flipping last means the check above saw the state from before this click.
		openRes = !openRes;
	}
	
	/// <summary>
	/// True when the level's grandparent name contains "Cave", which is an ordinal, case-sensitive
	/// match. A missing level or missing parent throws inside the try and yields false.
	/// </summary>
	public bool IsInsideCave(string level) {
		GameObject l = GameObject.Find(level);
		try{
			if (l.transform.parent.parent != null && l.transform.parent.parent.name.Contains("Cave")) {
				return true;
			} 
		} 
		catch {}
		return false;
	}

    /// <summary>
    /// Same grandparent check as IsInsideCave, but it matches "Portal" or "Oblivion".
    /// </summary>
    public bool IsInsideOblivion(string level) {
        GameObject l = GameObject.Find(level);
        try {
            if (l.transform.parent.parent != null) {
                if (l.transform.parent.parent.name.Contains("Portal") || l.transform.parent.parent.name.Contains("Oblivion")) {
                    return true;
                }
            } 
        } catch {}
        return false;
    }

    /// <summary>
    /// Takes the text before the first "#" and drops its first 12 characters to get the cave
    /// number. For example, a 13-character first segment ending in "3" gives caveLvl "3". A segment
    /// shorter than 12 characters makes Remove throw.
    /// </summary>
    public void RealyOpenGate(string whatToOpen)
    {
        string whaaat = whatToOpen;
        String[] spearator = { "#" };
        String[] strlist = whaaat.Split(spearator, (StringSplitOptions.None));
        String str3 = strlist[0].Remove(0, 12);

        string caveLvl = str3.ToString();
        // Stops any earlier focus coroutine started here, so two camera focus moves never run at
        // once.
        if (coroutine != null) {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(FocusCameraOnObject(GameObject.Find(whatToOpen).transform.position));

        if (SoundManager.SoundOn)
        {
            GameObject.Find("openCaveSound").GetComponent<AudioSource>().Play();
        }
        // The exit-cave button appears 1.5 seconds after opening, through CaveIsOpen.
        Invoke("CaveIsOpen", 1.5f);
        buttonZoom.SetActive(false);
        ButtonQuest.SetActive(false);

        // caveLevel is static, so other code can read the opened cave number without a reference
        // to this object.
        insideOblivion = true;
        CaveEvents.caveLevel = caveLvl;


        // Activated before the Find calls below. GameObject.Find skips inactive objects, so any
        // looked-up object inside oblivionHolder is only found after this.
        oblivionHolder.SetActive(true);
        oblivionHolder.GetComponent<Animator>().SetTrigger("CaveStuff");
        GameObject.Find("OblivionInstanceHolder" + caveLvl).transform.localPosition = Vector3.zero;

        // Movement is handed over: this object's ScriptMove stops, and the oblivion camera's
        // ScriptMove gets its ivicaDole and ivicaGore transforms from the "down" and "up" objects
        // for this cave number.
        this.transform.GetComponent<ScriptMove>().enabled = false;
        GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>().ivicaDole = GameObject.Find("down" + caveLvl).transform;
        GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>().ivicaGore = GameObject.Find("up" + caveLvl).transform;
    }

    private void CaveIsOpen() {
        buttonExitCave.SetActive(true);
    }

    /// <summary>
    /// Enables SingleLevelInfo on the object named by toEnable, then sends "Start" again.
    /// SendMessage calls Start on every MonoBehaviour on that object that defines it, not only
    /// SingleLevelInfo. If no object has that name, nothing happens.
    /// </summary>
    private void EnableLevel() {
        GameObject levelToPublish = GameObject.Find(toEnable);
        if (levelToPublish != null) {
            levelToPublish.GetComponent<SingleLevelInfo>().enabled = true;
            levelToPublish.SendMessage("Start");
        }
    }
}
