/*
 * Runs the map scene's gate and teleport unlocking, picks reward icons, fills the level
 * leaderboard popup and the daily and weekly event popups. Opening depends on instance state
 * already holding the target: gateToOpen names it, isGate chooses gate or teleport, and
 * coinsToOpen chooses paying with coins or meeting the gate's own condition. A successful unlock
 * writes the first level of the gate back into LevelsManager.activeObject.levelsList, saves it,
 * updates the canvas and scene objects, and persists the gate or teleport set. The leaderboard
 * reuses row objects under the popup, creating rows from a prefab when too few exist and
 * destroying the extras, while always keeping the last child as the invite row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ArabicSupport;
using Facebook.Unity;
using System.Linq;
using System;
using Parse;


public partial class MapSceneScript : MonoBehaviour
{

    /// <summary>
    /// Opens the gate or teleport named by gateToOpen. Gates are tested by the price type stored in
    /// gatePrices["Gate_&lt;n&gt;"]; each branch that succeeds sets goodToOpenGates, and the shared
    /// follow-up block after the try runs only when that flag is true. Teleports are bought with
    /// coins in the final else branch.
    /// </summary>
    private void OpenGateDelayed()
    {
        // The tutorial flag is consumed here, except for gate "16", where it is set back to true
        // so the tutorial continues after this gate.
        if (clickContinueTutorial)
        {
            clickContinueTutorial = false;
            if (gateToOpen == "16")
            {
                clickContinueTutorial = true;
            }

            CloseTutorial();
        }

        if (isGate)
        {

            // Starts false, so any branch that declines to open, or any exception thrown before a
            // branch sets it, leaves the gate shut and only hides the bottom menu.
            bool goodToOpenGates = false;
            // A missing "Gate_<n>" or "Level_<n>_1" key in the lookups throws here; the catch
            // below logs the message instead of letting it escape.
            try
            {
                if (!coinsToOpen)
                {
                    // Star gates compare the price against the player's total stars without
                    // spending them. For example, a price of 30 with 32 total stars opens the gate
                    // and the player keeps all 32.
                    if (LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type == "Star")
                    {
                        if (LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].price <= LevelsManager.totalStars)
                        {
                            // Each success branch repeats the same unlock steps: mark the gate
                            // unlocked, show the unlocked UI, unlock level 1 of the gate with zero
                            // stars, and write the LevelInfo back into levelsList before saving
                            // it.
                            LevelsManager.activeObject.unlockedGates["Gate_" + gateToOpen] = true;
                            canvasRef.ShowUnlocked();
                            LevelInfo _l = LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"];
                            _l.unlocked = true;
                            _l.starsNumber = 0;
                            // The modified copy is stored back under the same key, so the
                            // dictionary holds the change even when LevelInfo is a value type.
                            LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"] = _l;
                            LevelsManager.activeObject.SaveLevel(_l);
                            GameObject nextLevelObject = GameObject.Find("Level_" + gateToOpen + "_1");
                            // The scene object may be absent; the data unlock above still stands,
                            // and only the component enable is skipped.
                            if (nextLevelObject != null)
                            {
                                nextLevelObject.GetComponent<SingleLevelInfo>().enabled = true;
                            }
                            goodToOpenGates = true;
                        }
                    }
                    else if (LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type == "Daily")
                    {
                        // The play count comes from PlayerPrefs under "Gate_<n>playedNumber",
                        // which reads as 0 when the key has never been written. For example, a
                        // price of 5 opens the gate only after the count reaches 5.
                        int currentlyPlayed = PlayerPrefs.GetInt("Gate_" + gateToOpen + "playedNumber");
                        if (LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].price <= currentlyPlayed)
                        {
                            LevelsManager.activeObject.unlockedGates["Gate_" + gateToOpen] = true;
							canvasRef.ShowUnlocked();
                            LevelInfo _l = LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"];
                            _l.unlocked = true;
                            _l.starsNumber = 0;
                            LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"] = _l;
                            LevelsManager.activeObject.SaveLevel(_l);
                            GameObject nextLevelObject = GameObject.Find("Level_" + gateToOpen + "_1");
                            if (nextLevelObject != null)
                            {
                                nextLevelObject.GetComponent<SingleLevelInfo>().enabled = true;
                            }
                            goodToOpenGates = true;
                        }
                        else
                        {
                            // With too few plays, the gate itself is loaded as the selected level
                            // and the method returns at once, skipping the analytics, saving and
                            // scene updates below.
                            selectedLevel = "Gate_" + gateToOpen;
                            LoadNewLevel();
                            canvasRef.ShowMenuMapBottom(false);
                            return;
                        }


                    }
                    else if (LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type == "Login")
                    {
                        // Login gates open from the Facebook login state alone; otherwise a login
                        // is started and the gate stays shut for this call.
                        if (FB.IsLoggedIn)
                        {
							LevelsManager.activeObject.unlockedGates["Gate_" + gateToOpen] = true;
							canvasRef.ShowUnlocked();
                            LevelInfo _l = LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"];
                            _l.unlocked = true;
                            _l.starsNumber = 0;
                            LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"] = _l;
                            LevelsManager.activeObject.SaveLevel(_l);
                            GameObject nextLevelObject = GameObject.Find("Level_" + gateToOpen + "_1");
                            if (nextLevelObject != null)
                            {
                                nextLevelObject.GetComponent<SingleLevelInfo>().enabled = true;
                            }
                            goodToOpenGates = true;
                        }
                        else
                        {
                            goodToOpenGates = false;

                            FacebookLogin();
                        }
                    }
                    else if (LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type == "Friends")
                    {
                        // Friends gates send a help request and open right away when logged in.
                        // When not logged in but App42Manager is in usage, neither inner branch
                        // runs and nothing happens.
                        if (FB.IsLoggedIn)
                        {
                            FaceBookManager.activeObject.AskForHelp(gateToOpen);
                            LevelsManager.activeObject.unlockedGates["Gate_" + gateToOpen] = true;
                            canvasRef.ShowUnlocked();
                            LevelInfo _l = LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"];
                            _l.unlocked = true;
                            _l.starsNumber = 0;
                            LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"] = _l;
                            LevelsManager.activeObject.SaveLevel(_l);
                            GameObject nextLevelObject = GameObject.Find("Level_" + gateToOpen + "_1");
                            if (nextLevelObject != null)
                            {
                                nextLevelObject.GetComponent<SingleLevelInfo>().enabled = true;
                            }
                            goodToOpenGates = true;
                        }
                        else if (!App42Manager.Instance.InUsage)
                        {

                            goodToOpenGates = false;
                            FacebookLogin();
                        }
                    }
                    else if (LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type == "Invite")
                    {
                        // Invite gates never set goodToOpenGates here: a logged-in player only
                        // sends invites, and both other branches start a login.
                        if (FB.IsLoggedIn)
                        {
                            FaceBookManager.activeObject.InviteNewFriends(gateToOpen);
                        }
                        else if (!App42Manager.Instance.InUsage)
                        {
                            goodToOpenGates = false;
                            FacebookLogin();
                        }
                        else
                        {
                            goodToOpenGates = false;
                            FacebookLogin();
                        }

                    }
                    else if (LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type == "Collaboration")
                    {
                        // Collaboration gates also never open here; they either start a login or
                        // pick a random friend.
                        Debug.Log("Pick!!!!!!!!");
                        if (!App42Manager.Instance.InUsage)
                        {
                            goodToOpenGates = false;
                            FacebookLogin();
                        }
                        else
                        {
                            Debug.Log("Pick!!!!!!!!3333");
                            PickFriendAtRandom();

                        }
                    }
                    else if (ResourcesManager.activeObject.IsResource(LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type))
                    {
                        if (ResourcesManager.activeObject.ResourceNumber(LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type) >= LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].price || gateToOpen == "16")
                        {
                            // Gate "16" opens even when the player has too little of the resource,
                            // and it takes whatever is held. For example, with a price of 10 and 4
                            // held, 4 are removed and the count reaches 0; with 12 held, 10 are
                            // removed.
                            if (gateToOpen == "16")
                            {
                                if (ResourcesManager.activeObject.ResourceNumber(LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type) < LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].price)
                                {
                                    ResourcesManager.activeObject.ReduceResourceByNumber(LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type, ResourcesManager.activeObject.ResourceNumber(LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type));
                                }
                                else
                                {
                                    ResourcesManager.activeObject.ReduceResourceByNumber(LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type, LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].price);
                                }
                            }
                            else
                            {
                                ResourcesManager.activeObject.ReduceResourceByNumber(LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type, LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].price);
                            }
                            LevelsManager.activeObject.unlockedGates["Gate_" + gateToOpen] = true;
                            canvasRef.ShowUnlocked();
                            LevelInfo _l = LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"];
                            _l.unlocked = true;
                            _l.starsNumber = 0;
                            LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"] = _l;
                            LevelsManager.activeObject.SaveLevel(_l);
                            GameObject nextLevelObject = GameObject.Find("Level_" + gateToOpen + "_1");
                            if (nextLevelObject != null)
                            {
                                nextLevelObject.GetComponent<SingleLevelInfo>().enabled = true;
                            }

                            goodToOpenGates = true;
                        }

                    }
                }
                else if (coinsToOpen)
                {
                    // The coin price is the regular side-quest price unless the gate's type
                    // appears in socialTypeSideQuest, in which case the social price applies.
                    int coinPrice = GlobalVariables.sideQuestRegularPrice;
                    if (GlobalVariables.socialTypeSideQuest.Contains(LevelsManager.activeObject.gatePrices["Gate_" + gateToOpen].type))
                    {
                        coinPrice = GlobalVariables.sideQuestSocialPrice;
                    }
                    // ReduceCoins reports whether the payment went through. On failure nothing is
                    // unlocked and the in-app purchase screen opens instead.
                    if (CoinsManager.activeObject.ReduceCoins(coinPrice))
                    {
                        LevelsManager.activeObject.unlockedGates["Gate_" + gateToOpen] = true;
                        canvasRef.ShowUnlocked();
                        LevelInfo _l = LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"];
                        _l.unlocked = true;
                        _l.starsNumber = 0;
                        LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"] = _l;
                        LevelsManager.activeObject.SaveLevel(_l);
                        GameObject nextLevelObject = GameObject.Find("Level_" + gateToOpen + "_1");
                        if (nextLevelObject != null)
                        {
                            nextLevelObject.GetComponent<SingleLevelInfo>().enabled = true;
                        }
                        goodToOpenGates = true;
                        // The coin spend is logged as a negative amount, so a price of 50 is
                        // recorded as -50.
                        AnalyticsManager.ResourcesEvent(-coinPrice, "OpenGate", "OpenGate:Level_" + gateToOpen);
                    }
                    else
                    {
                        OpenInApp();
                    }
                }
            }
            catch (Exception exx)
            {
                Debug.LogError("11 " + exx.Message.ToString());
            }

            if (goodToOpenGates)
            {
                // The event name becomes, for example, "Gate:Gate_5:Open", and the coinsToOpen
                // flag is sent with it.
                AnalyticsManager.CustomEvent("Gate:" + "Gate_" + gateToOpen + ":Open", coinsToOpen);

				// Gate "15" grants the society achievement once; the PlayerPrefs value keeps it
				// granted across sessions, and progress 100 is reported to both services.
				if (gateToOpen == "15" && !GoogleManager.activeObject.society)
				{
					GoogleManager.activeObject.society = true;
					PlayerPrefs.SetInt("society",1);
					GoogleManager.activeObject.ReportProgress(GlobalVariables.googleSocietyString,  100);
					GameCentarManager.activeObject.ReportProgress(GlobalVariables.gameCentarSocietyString,  100);
				}

                // toEnable carries the level name for EnableLevel, which Invoke runs one second
                // later, so toEnable must not be changed before then.
                toEnable = "Level_" + gateToOpen + "_1";
                Invoke("EnableLevel", 1f);

                if (isGate)
                {
                    // The extra-level object is looked up by name suffix, and the first of #Gate,
                    // #Cave or #Portal that exists is the one handled.
                    if (GameObject.Find("Extra_Level_" + gateToOpen + "#Gate"))
                    {
                        GameObject.Find("Extra_Level_" + gateToOpen + "#Gate").SendMessage("UnlockedGate");

                    }
                    else if (GameObject.Find("Extra_Level_" + gateToOpen + "#Cave"))
                    {
                        GameObject.Find("Extra_Level_" + gateToOpen + "#Cave").SendMessage("UnlockedGate");
                        // Any running camera focus is stopped first, so only one
                        // FocusCameraOnObject coroutine moves the camera at a time.
                        if (coroutine != null)
                        {
                            StopCoroutine(coroutine);
                        }
                        coroutine = StartCoroutine(FocusCameraOnObject(GameObject.Find("Extra_Level_" + gateToOpen + "#Cave").transform.position));
                        if (SoundManager.SoundOn)
                            GameObject.Find("openCaveSound").GetComponent<AudioSource>().Play();
                        // Entering the cave hides the zoom and quest buttons, shows the cave
                        // holder and sets insideCave. CaveIsOpen follows after 1.5 seconds.
                        Invoke("CaveIsOpen", 1.5f);
                        buttonZoom.SetActive(false);
                        ButtonQuest.SetActive(false);
                        caveHolder.SetActive(true);
                        insideCave = true;


                        // The level number is taken from the name. For example,
                        // "Extra_Level_7#Cave" splits on '#' to "Extra_Level_7" and then on '_' to
                        // ["Extra","Level","7"], giving "7". This number picks
                        // CaveInstanceHolder7, down7 and up7.
                        string cerberusName = "Extra_Level_" + gateToOpen + "#Cave";
                        string[] parts = cerberusName.Split('#');
                        string[] parts2 = (parts[0].Split('_'));
                        string caveLevelNumber = parts2[2];
                        string s = caveLevelNumber.ToString();

                        CaveEvents.caveLevel = s;
                        caveHolder.Animator().SetTrigger("CaveStuff");

                        GameObject.Find("CaveInstanceHolder" + s).transform.localPosition = Vector3.zero;

                        // Map camera movement is turned off, and the cave camera's movement limits
                        // are bound to the "down<n>" and "up<n>" markers.
                        transform.GetComponent<ScriptMove>().enabled = false;
                        GameObject.Find("CaveKameraH").GetComponent<ScriptMove>().ivicaDole = GameObject.Find("down" + s).transform;
                        GameObject.Find("CaveKameraH").GetComponent<ScriptMove>().ivicaGore = GameObject.Find("up" + s).transform;


                    }
                    else if (GameObject.Find("Extra_Level_" + gateToOpen + "#Portal"))
                    {
                        // The portal path mirrors the cave path, using the oblivion holder,
                        // OblivionInstanceHolder<n>, the OblivionKameraH camera and
                        // insideOblivion.
                        GameObject.Find("Extra_Level_" + gateToOpen + "#Portal").SendMessage("UnlockedGate");
                        if (coroutine != null)
                        {
                            StopCoroutine(coroutine);
                        }
                        coroutine = StartCoroutine(FocusCameraOnObject(GameObject.Find("Extra_Level_" + gateToOpen + "#Portal").transform.position));
                        if (SoundManager.SoundOn)
                            GameObject.Find("openCaveSound").GetComponent<AudioSource>().Play();
                        Invoke("CaveIsOpen", 1.5f);
                        buttonZoom.SetActive(false);
                        oblivionHolder.SetActive(true);
                        ButtonQuest.SetActive(false);
                        insideOblivion = true;


                        string cerberusName = "Extra_Level_" + gateToOpen + "#Portal";
                        string[] parts = cerberusName.Split('#');
                        string[] parts2 = (parts[0].Split('_'));
                        string portalLevelNumber = parts2[2];
                        string s = portalLevelNumber.ToString();

                        CaveEvents.caveLevel = s;
                        oblivionHolder.Animator().SetTrigger("CaveStuff");

                        GameObject.Find("OblivionInstanceHolder" + s).transform.localPosition = Vector3.zero;

                        transform.GetComponent<ScriptMove>().enabled = false;
                        GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>().ivicaDole = GameObject.Find("down" + s).transform;
                        GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>().ivicaGore = GameObject.Find("up" + s).transform;

                    }
                }

                // Start is sent again to the gate's first level object so it refreshes from the
                // newly unlocked data.
                GameObject.Find("Level_" + gateToOpen + "_1").SendMessage("Start");

                moved = true;

                // Saved after all unlockedGates changes, so the newly opened gate is persisted.
                LevelsManager.activeObject.SaveGates();

                canvasRef.ShowMenuMapBottom(false);
            }
            else
            {
                canvasRef.ShowMenuMapBottom(false);
            }


        }
        else
        {
            // The coin balance is checked before the teleport price is spent, so the result of
            // ReduceCoins is not needed here.
            if (CoinsManager.Coins >= GlobalVariables.teleportPrice)
            {
                CoinsManager.activeObject.ReduceCoins(GlobalVariables.teleportPrice);
                LevelsManager.activeObject.unlockedTeleports["Teleport_" + gateToOpen] = true;

                // Finds the index of "Teleport_<n>" among the children of "Teleports". The
                // teleport must be one of them, and the level it unlocks must be the very next
                // sibling.
                int parentCount = 0;
                Transform Parent = GameObject.Find("Teleports").transform;
                for (; parentCount < Parent.childCount; parentCount++)
                {
                    if (Parent.GetChild(parentCount).name == "Teleport_" + gateToOpen)
                    {
                        break;
                    }
                }

                // The level key is the token after the first underscore in the next sibling's
                // name. For example, a sibling named "X_12" gives "Level_12".
                string cc = Parent.GetChild(parentCount + 1).name.Split('_')[1];
                LevelInfo _l = LevelsManager.activeObject.levelsList["Level_" + cc];
                _l.unlocked = true;
                _l.starsNumber = 0;
                LevelsManager.activeObject.levelsList["Level_" + cc] = _l;
                LevelsManager.activeObject.SaveLevel(_l);
                // The unlocked level refreshes through Start and gets its collider enabled, so it
                // can be clicked immediately.
                GameObject.Find("Level_" + cc).SendMessage("Start");
                GameObject.Find("Level_" + cc).GetComponent<Collider>().enabled = true;
                moved = true;
                LevelsManager.activeObject.SaveTeleports();             
                GameObject nextLevelObject = GameObject.Find("Level_" + cc);
                if (nextLevelObject != null)
                {
                    nextLevelObject.GetComponent<SingleLevelInfo>().enabled = true;
                }

                canvasRef.ShowMenuMapBottom(false);
                // The teleport's first two children and its collider are turned off, so it neither
                // shows nor responds after being used.
                GameObject.Find("Teleport_" + gateToOpen).transform.GetChild(0).gameObject.SetActive(false);
                GameObject.Find("Teleport_" + gateToOpen).transform.GetChild(1).gameObject.SetActive(false);
                GameObject.Find("Teleport_" + gateToOpen).GetComponent<Collider>().enabled = false;


                // The camera then moves toward the newly unlocked level.
                StartCoroutine(RefocusToNextLevel("Level_" + cc));


				// The teleporter achievement is granted once and kept through the PlayerPrefs
				// flag.
				if (!GoogleManager.activeObject.teleporter)
				{
					GoogleManager.activeObject.teleporter = true;
					PlayerPrefs.SetInt("teleporter",1);
					GoogleManager.activeObject.ReportProgress(GlobalVariables.googleTeleporterString, 100);
				}

                // Logged as a negative resource change tied to the teleport's number.
                AnalyticsManager.ResourcesEvent(-GlobalVariables.teleportPrice, "UseTeleport", "UseTeleport:Level_" + gateToOpen);
            }
            else
            {
                // Without enough coins, no coins are taken and nothing is unlocked; the purchase
                // screen opens instead.
                OpenInApp();
                canvasRef.ShowMenuMapBottom(false);
            }
        }
    }
	
	/// <summary>
	/// Maps a reward name to its sprite. "Main" returns null, and any name not listed, including
	/// null, falls back to the bread sprite.
	/// </summary>
	public Sprite ReturnSideRewardSprite(string what)
	{
		if (what == "Bread")
		{
			return breadSprite;
		}
		else if (what == "Stone")
		{
			return stoneSprite;
		}
		else if (what == "Fish")
		{
			return fishSprite;
		}
		else if (what == "Scroll")
		{
			return scrollSprite;
		}
		else if (what == "Wood")
		{
			return woodSprite;
		}
		else if (what == "Iron")
		{
			return ironSprite;
		}
		else if (what == "Crystal")
		{
			return crystalSprite;
		}
		else if (what == "Potion")
		{
			return potionSprite;
		}
		else if (what == "Orb")
		{
			return orbSprite;
		}
		else if (what == "Skull")
		{
			return skullSprite;
		}
		else if (what == "Coins")
		{
			return coinsSprite;
		}
		else if (what == "Item")
        {
			return itemSprite;
        }
        else if (what == "Life")
        {
            return lifeSprite;
        }
        else if (what == "Main")
        {
            return null;
        }


		return breadSprite;
    }

    /// <summary>
    /// Passes the no-video notice through to the canvas.
    /// </summary>
    void NoVideo()
    {
        canvasRef.NoVideo();
    }

    /// <summary>
    /// Finishes the quest on the object named by fixedEvent. An empty name falls back to
    /// "Fixed_79".
    /// </summary>
    public void ConfirmedFixedQuest()
    {
        if (fixedEvent == "")
        {
            fixedEvent = "Fixed_79";
        }

        // The object must exist and carry a FixedEvent component, since the lookup result is used
        // directly.
        GameObject.Find(fixedEvent).GetComponent<FixedEvent>().FinishedQuest();
    }

    /// <summary>
    /// Picks the sprite for the reward type stored for this level in ResourcesManager.rewards. A
    /// level with no entry, or a type not listed, such as Coins, gets the wood sprite.
    /// </summary>
    public Sprite ReturnRewardSprite(string level)
    {
        if (ResourcesManager.activeObject.rewards.ContainsKey(level))
        {
            if (ResourcesManager.activeObject.rewards[level].rewardType == "Bread")
            {
                return breadSprite;
            }
            else if (ResourcesManager.activeObject.rewards[level].rewardType == "Stone")
            {
                return stoneSprite;
            }
            else if (ResourcesManager.activeObject.rewards[level].rewardType == "Fish")
            {
                return fishSprite;
            }
            else if (ResourcesManager.activeObject.rewards[level].rewardType == "Scroll")
            {
                return scrollSprite;
            }
            else if (ResourcesManager.activeObject.rewards[level].rewardType == "Wood")
            {
                return woodSprite;
            }
            else if (ResourcesManager.activeObject.rewards[level].rewardType == "Iron")
            {
                return ironSprite;
            }
            else if (ResourcesManager.activeObject.rewards[level].rewardType == "Crystal")
            {
                return crystalSprite;
            }
            else if (ResourcesManager.activeObject.rewards[level].rewardType == "Potion")
            {
                return potionSprite;
            }
            else if (ResourcesManager.activeObject.rewards[level].rewardType == "Orb")
            {
                return orbSprite;
            }
            else if (ResourcesManager.activeObject.rewards[level].rewardType == "Skull")
            {
                return skullSprite;
            }

        }


        return woodSprite;
    }

    /// <summary>
    /// Picks the sprite for the resource that ResourcesManager names for the level. The name is
    /// fetched again for each comparison, and any unlisted name returns the wood sprite.
    /// </summary>
    public Sprite ReturnLevelSprite(string level)
    {
        if (ResourcesManager.activeObject.ResourcesNameForLevel(level) == "Bread")
        {
            return breadSprite;
        }
        else if (ResourcesManager.activeObject.ResourcesNameForLevel(level) == "Stone")
        {
            return stoneSprite;
        }
        else if (ResourcesManager.activeObject.ResourcesNameForLevel(level) == "Fish")
        {
            return fishSprite;
        }
        else if (ResourcesManager.activeObject.ResourcesNameForLevel(level) == "Scroll")
        {
            return scrollSprite;
        }
        else if (ResourcesManager.activeObject.ResourcesNameForLevel(level) == "Wood")
        {
            return woodSprite;
        }
        else if (ResourcesManager.activeObject.ResourcesNameForLevel(level) == "Iron")
        {
            return ironSprite;
        }
        else if (ResourcesManager.activeObject.ResourcesNameForLevel(level) == "Crystal")
        {
            return crystalSprite;
        }
        else if (ResourcesManager.activeObject.ResourcesNameForLevel(level) == "Potion")
        {
            return potionSprite;
        }
        else if (ResourcesManager.activeObject.ResourcesNameForLevel(level) == "Orb")
        {
            return orbSprite;
        }
        else if (ResourcesManager.activeObject.ResourcesNameForLevel(level) == "Skull")
        {
            return skullSprite;
        }

        return woodSprite;
    }

    /// <summary>
    /// Builds the top-ten score list for level lvl in the level popup. The enemy entry is always
    /// added, the player's entry is added only when they hold a high score, and the friends are
    /// sorted together with both. Rows are reused in order, and the last child of the list is kept
    /// as the invite row.
    /// </summary>
    private void SortAndListFriends(List<GameUser> lista, string lvl)
    {
        // The enemy's entry is marked by facebookID "sheep", which the row setup below checks to
        // hide the gift button.
        GameUser sheep = new GameUser();
        sheep.facebookID = "sheep";
        sheep.name = GlobalVariables.enemyName;
        sheep.sprite = sheepTexture;
        sheep.levelsInfo = new Dictionary<string, ScoreAndStars>();
        ScoreAndStars t = new ScoreAndStars();
        // The enemy score index comes from the token after the first underscore, minus one. For
        // example, "Level_3_2" gives "3", which reads enemyScores[2].
        t.score = LevelsManager.activeObject.enemyScores[int.Parse(lvl.Split('_')[1]) - 1];
        t.stars = (int)1;
        sheep.levelsInfo.Add("levelData_Stars" + lvl, t);


        // A null friend list is replaced so the enemy entry can still be shown.
        if (lista == null)
        {
            lista = new List<GameUser>();
        }

        lista.Add(sheep);

        // The player appears only with a high score above 0; facebookID "Uzer" marks this row
        // below.
        if (LevelsManager.activeObject.levelsList[lvl].highScore > 0)
        {
            GameUser me = new GameUser();
            me.facebookID = "Uzer";
            if (App42Manager.Instance.InUsage)
            {
                me.name = App42Manager.Instance.userName;
                if (App42Manager.Instance.userSprite != null)
                {
                    me.sprite = App42Manager.Instance.userSprite;
                }
                else
                {
                    me.sprite = defaultUserSprite;
                }
            }
            else
            {
                me.name = "User";
                me.sprite = defaultUserSprite;
            }

            me.levelsInfo = new Dictionary<string, ScoreAndStars>();
            ScoreAndStars k = new ScoreAndStars();
            k.score = LevelsManager.activeObject.levelsList[lvl].highScore;
            k.stars = LevelsManager.activeObject.levelsList[lvl].starsNumber;
            me.levelsInfo.Add("levelData_Stars" + lvl, k);

            if (lista == null)
            {
                lista = new List<GameUser>();
            }

            lista.Add(me);
        }


        Transform parent = levelPopUp.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0);
        int brojac = 0;
        if (lista != null)
        {
            // Sorting reads "levelData_Stars"+lvl from each entry's levelsInfo, so every friend
            // entry must hold that key for this level.
            var sorted = lista.OrderByDescending(o => o.levelsInfo["levelData_Stars" + lvl].score).ToList();

            // At most 10 rows are filled; with 4 entries, only 4 rows are used.
            int counter = sorted.Count;

            if (counter > 10)
            {
                counter = 10;
            }

            bool isMeInTopTen = false;
            for (int i = 0; i < counter; i++)
            {
                GameUser u = sorted[i];
                // Every child except the last counts as a score row. When index brojac has no free
                // row, a "Friend_1" prefab is created and placed at that index, which keeps the
                // invite row last.
                if (parent.childCount - 1 <= brojac)
                {
                    GameObject deoPrefab = Instantiate(Resources.Load("Friend_1")) as GameObject;
                    deoPrefab.transform.SetParent(parent);
                    deoPrefab.transform.SetSiblingIndex(brojac);
                    deoPrefab.transform.localScale = Vector3.one;
                    deoPrefab.transform.localPosition = Vector3.zero;
                }

                // Row layout: child 0 is the avatar, 1 the rank, 2 the score, 3 the name and 4 the
                // gift button, whose child holds its label. The rank is brojac + 1, so the first
                // row shows 1.
                parent.GetChild(brojac).GetChild(1).Text().text = (brojac + 1).ToString();

                parent.GetChild(brojac).GetChild(2).Text().text = u.levelsInfo["levelData_Stars" + lvl].score.ToString();

                parent.GetChild(brojac).GetChild(3).Text().text = u.name.ToString();

                // Reused rows are reset to white first, so highlighting from an earlier fill does
                // not carry over.
                parent.GetChild(brojac).Image().color = Color.white;

                // The player's row is yellow and has its gift button hidden.
                if (u.facebookID == "Uzer")
                {
                    isMeInTopTen = true;
                    parent.GetChild(brojac).Image().color = Color.yellow;
                    parent.GetChild(brojac).GetChild(0).Image().sprite = u.sprite;
                    parent.GetChild(brojac).GetChild(4).Button().enabled = false;
                    parent.GetChild(brojac).GetChild(4).Image().enabled = false;
                    parent.GetChild(brojac).GetChild(4).GetChild(0).Text().enabled = false;
                }
                else if (u.facebookID == "sheep")
                {
                    parent.GetChild(brojac).GetChild(0).Image().sprite = u.sprite;
                    parent.GetChild(brojac).GetChild(4).Button().enabled = false;
                    parent.GetChild(brojac).GetChild(4).Image().enabled = false;
                    parent.GetChild(brojac).GetChild(4).GetChild(0).Text().enabled = false;
                }
                else
                {
                    parent.GetChild(brojac).GetChild(0).Image().sprite = u.sprite;
                    // Old listeners are cleared because reused rows would otherwise keep gift
                    // handlers for earlier friends.
                    parent.GetChild(brojac).GetChild(4).Button().onClick.RemoveAllListeners();
                    // The id is copied into a local so each row's lambda sends the gift to its own
                    // friend.
                    string idMoj = u.objectID;
                    // The gift button is hidden when this friend is already in removeId or no
                    // gifts remain. It is renamed "Button_<id>" in both cases, so it can be found
                    // by id.
                    if (RequestManager.removeId.Contains(idMoj) || RequestManager.giftLeft <= 0)
                    {
                        parent.GetChild(brojac).GetChild(4).Button().enabled = false;
                        parent.GetChild(brojac).GetChild(4).Image().enabled = false;
                        parent.GetChild(brojac).GetChild(4).GetChild(0).Text().enabled = false;
                        parent.GetChild(brojac).GetChild(4).name = "Button_" + idMoj;
                    }
                    else
                    {
                        parent.GetChild(brojac).GetChild(4).Button().enabled = true;
                        parent.GetChild(brojac).GetChild(4).Image().enabled = true;
                        parent.GetChild(brojac).GetChild(4).GetChild(0).Text().enabled = true;
                        parent.GetChild(brojac).GetChild(4).name = "Button_" + idMoj;
                        parent.GetChild(brojac).GetChild(4).Button().onClick.AddListener(() => { SendGift(idMoj); });
                    }

                    parent.GetChild(brojac).GetChild(4).GetChild(0).Text().text = LanguageManager.sendText;
                }

                brojac++;

            }


            if (isMeInTopTen && counter == 10)
            {
                for (int i = 10; i < sorted.Count; i++)
                {
                    if (sorted[i].facebookID == "Uzer")
                    {
                        GameUser u = sorted[i];
                        if (parent.childCount - 1 <= brojac)
                        {
                            GameObject deoPrefab = Instantiate(Resources.Load("Friend_1")) as GameObject;
                            deoPrefab.transform.parent = parent;
                            deoPrefab.transform.SetSiblingIndex(brojac);
                            deoPrefab.transform.localScale = Vector3.one;
                            deoPrefab.transform.localPosition = Vector3.zero;
                        }

                        parent.GetChild(brojac).GetChild(1).Text().text = ((brojac + 1).ToString());

                        parent.GetChild(brojac).GetChild(2).Text().text = (u.levelsInfo["levelData_Stars" + lvl].score.ToString());

                        parent.GetChild(brojac).GetChild(3).Text().text = (u.name.ToString());

                        parent.GetChild(brojac).Image().color = Color.white;

                        parent.GetChild(brojac).Image().color = Color.yellow;
                        parent.GetChild(brojac).GetChild(0).Image().sprite = u.sprite;
                        parent.GetChild(brojac).GetChild(4).Button().enabled = false;
                        parent.GetChild(brojac).GetChild(4).Image().enabled = false;
                        parent.GetChild(brojac).GetChild(4).GetChild(0).Text().enabled = false;

                    }
                }
            }

        }

        // Rows after the ones just filled are destroyed, up to but not including the invite row.
        // Destroy takes effect after the current frame, so childCount does not drop while this
        // loop runs.
        for (int i = brojac; i < parent.childCount - 1; i++)
        {
            Destroy(parent.GetChild(i).gameObject);
        }

        // The invite row's label is reset to the current language text on every fill.
        parent.transform.GetChild(parent.childCount - 1).GetChild(0).GetChild(0).GetComponent<Text>().text = LanguageManager.inviteText;


    }

    /// <summary>
    /// Clears every score row but leaves the invite row, whose label is refreshed.
    /// </summary>
    private void RemoveFriendList()
    {
        Transform parent = levelPopUp.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0);
        parent.GetChild(parent.childCount - 1).GetChild(0).GetChild(0).Text().text = LanguageManager.inviteText;

        for (int i = 0; i < parent.childCount - 1; i++)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Remaining time is the event start plus its duration in seconds, minus now. Under one day it
    /// shows hours and minutes, for example "5:07"; otherwise it shows whole days, so 2.7 days
    /// displays as "2". In either case the value replaces "#" in the language text.
    /// </summary>
    private void PopulateLevelInfoWeekly()
    {
        TimeSpan dif = weekly.startedAt.AddSeconds(weekly.duration) - DateTime.Now;
        string tekst = string.Empty;
        if ((int)dif.TotalDays < 1)
        {
            tekst = string.Format("{0}:{1:00}", (int)dif.TotalHours, dif.Minutes);
            tekst = LanguageManager.endsInText.Replace("#", tekst);
        }
        else
        {
            tekst = string.Format("{0}", (int)dif.TotalDays);
            tekst = LanguageManager.daysToBeatEnemyText.Replace("#", tekst);
        }

        levelPopUpWeekly.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).Text().text = LanguageManager.weeklyEventText;
        levelPopUpWeekly.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).Text().text = tekst;
        levelPopUpWeekly.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).Text().text = LanguageManager.fightText;
    }

    private void PopulateLevelInfoDaily()
    {
        // TotalHours is not limited to 0–23, so 26.5 hours remaining shows as "26:30".
        TimeSpan dif = daily.startedAt.AddSeconds(daily.duration) - DateTime.Now;
        string tekst = string.Format("{0}:{1:00}", (int)dif.TotalHours, dif.Minutes);


        // These fill the daily popup's title, remaining time and start button label, at fixed
        // child positions under levelPopUpDaily.
        levelPopUpDaily.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).Text().text = LanguageManager.dailyEventText;
        levelPopUpDaily.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).Text().text = LanguageManager.endsInText.Replace("#", tekst);
        levelPopUpDaily.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).Text().text = LanguageManager.startText;
    }

    /// <summary>
    /// Completes the daily event and hands out its reward. The target level name is read before
    /// daily is cleared, because it is still needed for the reset message after daily becomes null.
    /// </summary>
    private void PopulateLevelInfoDailyFinish()
    {
        string level = daily.whatsNeeded;
        EventManager.activeObject.CompleateEvent(daily);
        canvasRef.ShowCoins(daily.rewardNumber);
        SetQuests(daily.id, true);
        daily = null;
        GameObject.Find(level).SendMessage("WeeklyOrDailyReset");
        LevelInfoPoolManager.activeObject.ReturnDaily();
        // The next daily reminder is scheduled 86400 seconds ahead, which is 24 hours.
        NotificationManager.activeObject.SendNotification(LanguageManager.dailyEventReadyText, 86400, GlobalVariables.dailyNotificationID);
        // The rest of the finish steps run two seconds later, in PopulateLevelInfoDailyFinish2.
        Invoke("PopulateLevelInfoDailyFinish2", 2f);
    }
}
