/*
 * Builds the world map's state each time the map scene loads, based on which scene the player came
 * from and on progress saved in PlayerPrefs and held by shared manager singletons. Awake first
 * marks side-reward chests and restores the dog-and-minions position from story flags. It then
 * takes one of three branches: back from the character screen, back from a level (ads,
 * achievements, quest popups, delayed story sequences, cave or oblivion entry), or any other
 * arrival, which plays either the intro or the first-run story. Afterwards it computes the static
 * view rectangles from whichever camera is active, hides passed teleports and boss-related
 * objects, and clears the new-quest flag. Several stages sit in separate try/catch blocks that log
 * a "MapError" tag, so an exception ends only the stage it occurs in and later stages still run.
 */
using ArabicSupport;
using Facebook.Unity;
using MyNamespace;
using Parse;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class MapSceneScript : MonoBehaviour
{
    /// <summary>
    /// Unity calls Awake once when the map scene loads. It reads many managers through their static
    /// activeObject fields, so those objects have to exist by then. Delayed steps are scheduled by
    /// method name through Invoke and StartCoroutine, so those names must stay in step with the
    /// methods on this class.
    /// </summary>
    private void Awake()
    {
        // Sets the drag threshold to 5% of screen height, truncated to int. For example, a
        // 1080-pixel-high screen gives 54 pixels, so smaller finger movements count as taps rather
        // than drags.
        GameObject.Find("EventSystem").GetComponent<EventSystem>().pixelDragThreshold = (int)((float)Screen.height * 0.05f);
        // Static handle so other scripts, and methods run later by Invoke, can reach this map
        // instance.
        MapSceneScript.activeObject = this;
        // The resources button stays hidden until the player has any bread. The first time
        // BreadNumber is above zero, "firstResources" is saved as 1, so the button stays visible
        // on later loads even if bread drops back to zero.
        bool resourcesShown = PlayerPrefs.GetInt("firstResources") == 1;
        if (!resourcesShown)
        {
            if (ResourcesManager.activeObject.BreadNumber > 0)
            {
                resourcesShown = true;
                PlayerPrefs.SetInt("firstResources", 1);
            }
            else
            {
                this.ButtonResources.SetActive(false);
            }
        }

        // Opens the daily reward as soon as the map loads if DailyReward reports it is ready.
        if (DailyReward.activeObject.dailyReady)
        {
            this.ShowDaily();
        }
        try
        {
            // sideReward is a '#'-separated list of level ids. Each id maps to a chest object
            // named "Chest#" plus the id with "Level_" removed. For example, "Level_16_2" finds
            // "Chest#16_2". The whole loop shares one try block, so an exception on one entry
            // skips every entry after it.
            if (LevelsManager.activeObject.sideReward != string.Empty)
            {
                Debug.Log(LevelsManager.activeObject.sideReward);
                string sideRewards = LevelsManager.activeObject.sideReward;
                string[] rewardParts = sideRewards.Split(new char[]
                {
                    '#'
                });
                string[] rewardList = rewardParts;
                for (int i = 0; i < rewardList.Length; i++)
                {
                    string rewardLevel = rewardList[i];
                    // These two ids are handled apart from the others: their chest's collider and
                    // sprite are turned off rather than being given a marker.
                    if (rewardLevel != "Level_36_3" && rewardLevel != "Level_113_3")
                    {
                        GameObject chest = GameObject.Find("Chest#" + rewardLevel.Replace("Level_", string.Empty));
                        chest.GetComponent<Collider>().enabled = true;
                        // A chest with no children hides its own sprite, and a toZla instance is
                        // placed exactly on it. A chest with children keeps its sprite, and the
                        // toZla instance sits at a fixed offset with its own sprite and second
                        // child hidden. Both cases play the first child's animation on ButtonQuest
                        // when that button is assigned.
                        if (chest.transform.childCount == 0)
                        {
                            chest.SpriteRenderer().enabled = false;
                            GameObject marker = UnityEngine.Object.Instantiate<GameObject>(this.toZla);
                            // Assigning transform.parent keeps the instance's world position. That
                            // is why local position, rotation and scale are set afterwards: so the
                            // marker lines up with the chest and not with wherever Instantiate
                            // placed it.
                            marker.transform.parent = chest.transform;
                            marker.transform.localPosition = Vector3.zero;
                            marker.transform.localRotation = Quaternion.identity;
                            marker.transform.localScale = Vector3.one;
                            if (this.ButtonQuest != null)
                            {
                                this.ButtonQuest.transform.GetChild(0).GetComponent<Animation>().Play();
                            }
                        }
                        else
                        {
                            GameObject marker = UnityEngine.Object.Instantiate<GameObject>(this.toZla);
                            marker.transform.parent = chest.transform;
                            // Offset from the chest's origin, with z at -1 so the marker sits in
                            // front of the chest on the depth axis.
                            marker.transform.localPosition = new Vector3(0f, 0.7f, -1f);
                            marker.transform.localRotation = Quaternion.identity;
                            marker.SpriteRenderer().enabled = false;
                            marker.transform.GetChild(1).gameObject.SetActive(false);
                            if (this.ButtonQuest != null)
                            {
                                this.ButtonQuest.transform.GetChild(0).GetComponent<Animation>().Play();
                            }
                        }
                    }
                    else
                    {
                        GameObject chest = GameObject.Find("Chest#" + rewardLevel.Replace("Level_", string.Empty));
                        chest.GetComponent<Collider>().enabled = false;
                        chest.SpriteRenderer().enabled = false;
                    }
                }
            }
        }
        catch
        {
            // Any failure while marking side rewards lands here. This covers a chest name that
            // GameObject.Find cannot resolve as well as the child lookups above.
            Debug.Log("MapError: sideReward");
        }
        try
        {
            // passedSideReward lists chests whose reward was already taken, in the same
            // '#'-separated format. Unlike the loop above, each entry has its own try block, empty
            // entries are skipped, and a missing chest is skipped through the null check, so one
            // bad entry does not stop the rest.
            if (LevelsManager.activeObject.passedSideReward != string.Empty)
            {

                string passedRewards = LevelsManager.activeObject.passedSideReward;
                string[] passedParts = passedRewards.Split(new char[]
                {
                    '#'
                });
                string[] passedList = passedParts;
                for (int j = 0; j < passedList.Length; j++)
                {
                    string passedLevel = passedList[j];
                    try
                    {
                        if (passedLevel != string.Empty)
                        {
                            if (passedLevel != "Level_36_3" && passedLevel != "Level_113_3")
                            {
                                GameObject chest = GameObject.Find("Chest#" + passedLevel.Replace("Level_", string.Empty));
                                if (chest != null)
                                {
                                    // A childless chest takes the sprite stored on its ImageHolder
                                    // component in place of its normal look. A chest with children
                                    // has its first two children hidden and its collider disabled
                                    // so it cannot be tapped again.
                                    if (chest.transform.childCount == 0)
                                    {
                                        chest.SpriteRenderer().sprite = chest.GetComponent<ImageHolder>().image;
                                    }
                                    else
                                    {
                                        chest.transform.GetChild(1).gameObject.SetActive(false);
                                        chest.transform.GetChild(0).gameObject.SetActive(false);
                                        chest.GetComponent<Collider>().enabled = false;
                                    }
                                }
                            }
                            else
                            {
                                GameObject chest = GameObject.Find("Chest#" + passedLevel.Replace("Level_", string.Empty));
                                chest.GetComponent<Collider>().enabled = false;
                                chest.SpriteRenderer().enabled = false;
                            }
                        }
                    }
                    catch
                    {
                        Debug.Log("MapError: 1passsideReward  " + LevelsManager.activeObject.passedSideReward);
                    }
                }

            }
        }
        catch
        {
            Debug.Log("MapError: passsideReward  " + LevelsManager.activeObject.passedSideReward);
        }
        
        // The three RunTrolls flags are saved when their story sequences are triggered further
        // down. They are checked in order, so when several are set, the last matching block
        // decides where minionsWithDog stands. For example, with flags 1 and 2 both set, the
        // RunTrolls2 position wins.
        if (PlayerPrefs.HasKey("RunTrolls1"))
        {
            this.minionsWithDog.transform.position = new Vector3(-3.86f, 8.52f, -0.32f);
        }
        if (PlayerPrefs.HasKey("RunTrolls2"))
        {
            // Once the second sequence has run, Level_38's first child is shown. The third flag
            // repeats this and also swaps which of Level_189's nested children is visible.
            GameObject.Find("Level_38").transform.GetChild(0).gameObject.SetActive(true);
            this.minionsWithDog.transform.position = new Vector3(29.56f, 9.061f, 39f);
        }
        if (PlayerPrefs.HasKey("RunTrolls3"))
        {

            GameObject.Find("Level_38").transform.GetChild(0).gameObject.SetActive(true);
            GameObject.Find("Level_189").transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(true);
            GameObject.Find("Level_189").transform.GetChild(0).GetChild(0).GetChild(2).gameObject.SetActive(false);
            this.minionsWithDog.transform.position = new Vector3(18.56f, 54.061f, 39f);
        }
        // previousScene is static, so it survives scene loads. This method sets it to the current
        // scene's name near its end, so the values tested here depend on what set it after that.
        if (MapSceneScript.previousScene == "CharacterScreen")
        {
            // Coming back from the character screen with Weapon01 unlocked saves
            // "hideBeforeBossLose". The objects in hideBeforeBossLose are then not hidden at the
            // end of Awake.
            if (ArmoryScript.activeObject.items["Weapon01"].unlocked && !PlayerPrefs.HasKey("hideBeforeBossLose"))
            {
                PlayerPrefs.SetInt("hideBeforeBossLose", 1);
            }
            base.GetComponent<Animation>().Play("CameraComingFromLevel");
            GameObject.Find("CloudsIntro").SetActive(false);
            this.canvasRef.ShowMenuMapBottom(false);
            // GameObject.Find only returns active objects. The exit and zoom buttons are therefore
            // cached before the exit button is deactivated, so later code can still reach them.
            this.buttonExitCave = GameObject.Find("ButtonEXIT");
            this.buttonZoom = GameObject.Find("ButtonZoom");
            this.buttonExitCave.SetActive(false);
            // newQuest is passed in before it is reset to false near the end of Awake, so the
            // quest list sees the flag only on this first load after it was set.
            this.SetQuests(string.Empty, MapSceneScript.newQuest);
            if (this.showQuest)
            {
                this.ButtonQuest.SetActive(true);
            }
        }
        else
        {
            if (MapSceneScript.previousScene == "GameScene")
            {
                // A level ad is shown on return from gameplay unless InGameManager asked to skip
                // it.
                if (!InGameManager.skipAdAfterPause)
                {
                    AdManager.activeObject.ShowLevelAd();
                }
                // Until firstStars reaches 30, the stars of Level_1 through Level_10 are recounted
                // and reported as a percentage of 30, cast to int. For example, 17 stars gives 17
                // * 100 / 30 = 56.67, which reports 56. Once the stored total is 30 or more, this
                // block no longer runs.
                if (GoogleManager.activeObject.firstStars < 30)
                {
                    int firstLevelsStars = 0;
                    for (int i = 1; i <= 10; i++)
                    {
                        if (LevelsManager.activeObject.levelsList["Level_" + i].starsNumber > 0)
                        {
                            firstLevelsStars += LevelsManager.activeObject.levelsList["Level_" + i].starsNumber;
                        }
                    }
                    GoogleManager.activeObject.firstStars = firstLevelsStars;
                    PlayerPrefs.SetInt("firstStars", firstLevelsStars);
                    GoogleManager.activeObject.ReportProgress(GlobalVariables.googleStarsString, (int)((float)firstLevelsStars * 100f / 30f));
                }
                // StartCoroutine by string needs a coroutine method named StartMusicTransition on
                // this class. It runs only when music is enabled and the musicToPass source is not
                // already playing.
                if (SoundManager.MusicOn && !GameObject.Find("musicToPass").AudioSource().isPlaying)
                {
                    base.StartCoroutine("StartMusicTransition");
                }
                if (InGameManager.win)
                {
                    ArmoryScript.activeObject.CheckForUnHideItem(InGameManager.LoadLevel);
                    GoogleManager.activeObject.ReportLeaderboard(LevelsManager.totalStars);
                    // The level number is the second '_' segment, so "Level_25" gives 25 and
                    // "Level_16_2" gives 16. lastLevelReached is only raised here, and the
                    // analytics event is sent only when it grows.
                    if (LevelsManager.activeObject.lastLevelReached < int.Parse(InGameManager.LoadLevel.Split(new char[]{'_'})[1]))
                    {
                        LevelsManager.activeObject.lastLevelReached = int.Parse(InGameManager.LoadLevel.Split(new char[]
                        {
                            '_'
                        })[1]);
                        AnalyticsManager.ProgressEvent("Level:Max", LevelsManager.activeObject.lastLevelReached);
                    }
                }
                // For each active event, a daily event counts as finished when its whatsNeeded
                // equals the won level id. A weekly event counts when the level id contains
                // whatsNeeded. Each match schedules its finish popup 0.5 seconds later, and the
                // scan stops at the second match, so at most two popups are scheduled. The quest
                // list is refreshed whether or not the event list is null.
                if (EventManager.activeObject.activeEvents != null)
                {
                    int finishedEvents = 0;
                    using (List<EventScript>.Enumerator enumerator = EventManager.activeObject.activeEvents.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            EventScript thisEvent = enumerator.Current;
                            if (thisEvent.eventType == GameEventTypeEnum.Daily && thisEvent.whatsNeeded == InGameManager.LoadLevel && InGameManager.win)
                            {
                                finishedEvents++;
                                base.Invoke("PopulateLevelInfoDailyFinish", 0.5f);
                                if (finishedEvents == 2)
                                {
                                    break;
                                }
                            }
                            if (thisEvent.eventType == GameEventTypeEnum.Weekly && InGameManager.LoadLevel.Contains(thisEvent.whatsNeeded) && InGameManager.win)
                            {
                                finishedEvents++;
                                base.Invoke("PopulateLevelInfoWeeklyFinish", 0.5f);
                                if (finishedEvents == 2)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    this.SetQuests(string.Empty, MapSceneScript.newQuest);
                }
                else
                {
                    this.SetQuests(string.Empty, MapSceneScript.newQuest);
                }
                // A won Gate level increments its saved play count and stores the current local
                // time as DateTime ticks, 100-nanosecond intervals, written as a string under keys
                // built from the level id.
                if (InGameManager.LoadLevel.Contains("Gate") && InGameManager.win)
                {
                    int playedNumber = PlayerPrefs.GetInt(InGameManager.LoadLevel + "playedNumber");
                    PlayerPrefs.SetInt(InGameManager.LoadLevel + "playedNumber", playedNumber + 1);
                    DateTime now = DateTime.Now;
                    PlayerPrefs.SetString(InGameManager.LoadLevel + "playedDate", now.Ticks.ToString());
                }
                // Winning the level whose number equals GlobalVariables.lockedLevel shows the
                // coming-soon screen.
                if (InGameManager.LoadLevel == "Level_" + GlobalVariables.lockedLevel && InGameManager.win)
                {
                    this.canvasRef.ShowComingSoon();
                }
                base.GetComponent<Animation>().Play("CameraComingFromLevel");
                GameObject.Find("CloudsIntro").SetActive(false);
                // The camera should focus on the played level only after a won Enemy level, and
                // the flag is cleared in every other case.
                this.focusOnLevel = false;
                if (InGameManager.LoadLevel.Contains("Enemy") && InGameManager.win)
                {
                    this.focusOnLevel = true;
                }
                // Prepares the closing transition overlay. Its background sprite is indexed by the
                // played level's backgroundType. A star sprite is set only for ordinary levels,
                // not Enemy or Gate ones.
                this.levelTransition.SetActive(true);
                this.levelTransition.transform.GetChild(3).GetComponent<Text>().text = LanguageManager.loadingText;
                this.levelTransition.Animator().SetTrigger("Close");
                this.levelTransition.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = this.topBackgroundSprites[InGameManager.backgroundType];
                if (!InGameManager.LoadLevel.Contains("Enemy") && !InGameManager.LoadLevel.Contains("Gate"))
                {
                    this.levelTransition.transform.GetChild(1).GetChild(1).GetComponent<Image>().sprite = LevelInfoPoolManager.activeObject.SpriteForStars(InGameManager.LoadLevel);
                }
                this.levelTransition.transform.GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().text = LanguageManager.levelText;
                // Splitting with a count of 2 keeps everything after the first '_'. For example,
                // "Level_16_2" gives "16_2", which is shown as "16/2".
                this.levelTransition.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = InGameManager.LoadLevel.Split(new char[]
                {
                    '_'
                }, 2)[1].Replace("_", "/");
                // Each one-shot story or tutorial sequence is guarded by a PlayerPrefs key that is
                // saved before the delayed method is invoked, so it does not repeat while that key
                // exists. tutorialShowing is raised so other map code can tell a sequence is
                // pending.
                if (InGameManager.LoadLevel == "Level_12" && InGameManager.win && !PlayerPrefs.HasKey("RunTrolls1"))
                {
                    this.tutorialShowing = true;
                    PlayerPrefs.SetInt("RunTrolls1", 1);
                    base.Invoke("RunTrolls1", 1f);
                }
                if (InGameManager.LoadLevel == "Level_189" && InGameManager.win && !PlayerPrefs.HasKey("EndOfStory"))
                {
                    GameObject.Find("Level_189").transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(false);
                    GameObject.Find("Level_189").transform.GetChild(0).GetChild(0).GetChild(2).gameObject.SetActive(false);
                    this.tutorialShowing = true;
                    PlayerPrefs.SetInt("EndOfStory", 1);
                    base.Invoke("EndOfStory", 1f);
                }


                if (InGameManager.LoadLevel == "Level_19" && InGameManager.win && !PlayerPrefs.HasKey("RunTrolls2"))
                {
                    this.tutorialShowing = true;
                    PlayerPrefs.SetInt("RunTrolls2", 1);
                    base.Invoke("RunTrolls2", 1f);
                }

                // The first loss on Level_19 saves "hideBeforeBossLose" either way. The sword hint
                // is scheduled only if Weapon01 is still locked, and otherwise tutorialShowing is
                // lowered again.
                if (InGameManager.LoadLevel == "Level_19" && !InGameManager.win && !PlayerPrefs.HasKey("hideBeforeBossLose"))
                {
                    this.tutorialShowing = true;
                    PlayerPrefs.SetInt("hideBeforeBossLose", 1);


                    if (!ArmoryScript.activeObject.items["Weapon01"].unlocked)
                    {
                        base.Invoke("TellHimAboutTheSword", 1f);
                    }
                    else
                    {
                        this.tutorialShowing = false;
                    }
                }

                // The sword hints follow the win order Level_16_1 then Level_16_2. The second also
                // disables Level_16_2's BoxCollider while the pick-up sequence plays. Both are
                // skipped, with tutorialShowing lowered, when Weapon01 is already unlocked.
                if (InGameManager.LoadLevel == "Level_16_1" && InGameManager.win && !PlayerPrefs.HasKey("moveto16_2"))
                {
                    this.tutorialShowing = true;
                    PlayerPrefs.SetInt("moveto16_2", 1);


                    if (!ArmoryScript.activeObject.items["Weapon01"].unlocked)
                    {
                        base.Invoke("CloserToSword", 0.3f);
                    }
                    else
                    {
                        this.tutorialShowing = false;
                    }
                }
                if (InGameManager.LoadLevel == "Level_16_2" && InGameManager.win && !PlayerPrefs.HasKey("pickTheSword"))
                {
                    this.tutorialShowing = true;
                    PlayerPrefs.SetInt("pickTheSword", 1);


                    if (!ArmoryScript.activeObject.items["Weapon01"].unlocked)
                    {
                        base.Invoke("PickTheSword", 1f);
                        GameObject.Find("Level_16_2").GetComponent<BoxCollider>().enabled = false;
                    }
                    else
                    {
                        this.tutorialShowing = false;
                    }
                }

                // The Level_38 sequence hides Level_38's first child and sets storyActive. This
                // also stops PlaceFriends from running further down on this load.
                if (InGameManager.LoadLevel == "Level_38" && InGameManager.win && !PlayerPrefs.HasKey("RunTrolls3"))
                {
                    this.tutorialShowing = true;
                    GameObject.Find("Level_38").transform.GetChild(0).gameObject.SetActive(false);
                    this.storyActive = true;
                    PlayerPrefs.SetInt("RunTrolls3", 1);
                    base.Invoke("RunTrolls3", 1f);
                }

                // After a boss unlock, the reward message is delayed by a per-level time, with 1
                // second as the default and other values for Level_19, Level_38 and Level_189. The
                // first two also save and report their achievements.
                if (InGameManager.unlockAfterBoss)
                {
                    this.tutorialShowing = true;
                    float time = 1f;
                    if (InGameManager.LoadLevel == "Level_19")
                    {

                        PlayerPrefs.SetInt("hideBeforeBossLose", 1);

                        time = 11.5f;
                        PlayerPrefs.SetInt("defeatBoss1", 1);
                        GoogleManager.activeObject.defeatBoss1 = true;
                        GoogleManager.activeObject.ReportProgress(GlobalVariables.googleBossString, 100);
                    }
                    if (InGameManager.LoadLevel == "Level_38")
                    {
                        time = 24f;
                        GoogleManager.activeObject.saveDog = true;
                        PlayerPrefs.SetInt("saveDog", 1);
                        GoogleManager.activeObject.ReportProgress(GlobalVariables.googleSaveDogString, 100);
                    }
                    if (InGameManager.LoadLevel == "Level_189")
                    {
                        time = 6f;
                    }
                    base.Invoke("TellHimAboutRewards", time);
                }
                // Ids with more than two '_' segments, such as "Level_16_2", are sub-levels. The
                // code first checks whether the level is inside a cave, then whether it is inside
                // oblivion.
                if (InGameManager.LoadLevel.Split(new char[]
                {
                    '_'
                }).Length > 2)
                {
                    if (this.IsInsideCave(InGameManager.LoadLevel))
                    {
                        this.insideCave = true;
                        this.caveHolder.SetActive(true);
                        // Starts from the second id segment, for example "16". It takes the first
                        // child name under the cave holder that contains it as a substring, then
                        // strips "CaveInstanceHolder" from that name. For example,
                        // "CaveInstanceHolder16" gives caveLevel "16".
                        string caveName = InGameManager.LoadLevel.Split(new char[]
                        {
                            '_'
                        })[1];
                        Transform caveLevels = this.caveHolder.transform.GetChild(0);
                        for (int i = 0; i < caveLevels.childCount; i++)
                        {
                            if (caveLevels.GetChild(i).name.Contains(caveName))
                            {
                                caveName = caveLevels.GetChild(i).name;
                                break;
                            }
                        }
                        string caveLevel = caveName.Split(new string[]
                        {
                            "CaveInstanceHolder"
                        }, StringSplitOptions.RemoveEmptyEntries)[0];
                        CaveEvents.caveLevel = caveLevel;
                        this.caveHolder.Animator().SetTrigger("CaveStuff");
                        // The chosen cave instance is moved to its holder's origin. The main
                        // camera's ScriptMove is disabled, and the cave camera's ivicaDole and
                        // ivicaGore are set to the cave's "down" and "up" marker objects.
                        GameObject.Find("CaveInstanceHolder" + caveLevel).transform.localPosition = Vector3.zero;
                        base.transform.GetComponent<ScriptMove>().enabled = false;
                        GameObject.Find("CaveKameraH").GetComponent<ScriptMove>().ivicaDole = GameObject.Find("down" + caveLevel).transform;
                        GameObject.Find("CaveKameraH").GetComponent<ScriptMove>().ivicaGore = GameObject.Find("up" + caveLevel).transform;
                        string focusLevel = InGameManager.LoadLevel;
                        // Builds the next sub-level id by adding one to the third segment. For
                        // example, "Level_16_2" gives "Level_16_3". The cave camera focuses on it
                        // if such an active object exists, and otherwise on the level just played.
                        string nextLevel = "Level_" + InGameManager.LoadLevel.Split(new char[]
                        {
                            '_'
                        })[1] + "_" + (int.Parse(InGameManager.LoadLevel.Split(new char[]
                        {
                            '_'
                        })[2]) + 1);
                        if (GameObject.Find(nextLevel) != null)
                        {
                            focusLevel = nextLevel;
                        }
                        base.StartCoroutine(this.FocusCaveCameraOnObject(focusLevel));
                    }
                    else
                    {
                        // Oblivion levels are entered the same way as caves, with the oblivion
                        // holder, instance-holder prefix and camera. They also write into
                        // CaveEvents.caveLevel.
                        if (this.IsInsideOblivion(InGameManager.LoadLevel))
                        {
                            this.insideOblivion = true;
                            string oblivionName = InGameManager.LoadLevel.Split(new char[]
                            {
                                '_'
                            })[1];
                            this.oblivionHolder.SetActive(true);
                            Transform oblivionLevels = this.oblivionHolder.transform.GetChild(0);
                            for (int j = 0; j < oblivionLevels.childCount; j++)
                            {
                                if (oblivionLevels.GetChild(j).name.Contains(oblivionName))
                                {
                                    oblivionName = oblivionLevels.GetChild(j).name;
                                    break;
                                }
                            }
                            string oblivionLevel = oblivionName.Split(new string[]
                            {
                                "OblivionInstanceHolder"
                            }, StringSplitOptions.RemoveEmptyEntries)[0];
                            CaveEvents.caveLevel = oblivionLevel;
                            this.oblivionHolder.Animator().SetTrigger("CaveStuff");
                            GameObject.Find("OblivionInstanceHolder" + oblivionLevel).transform.localPosition = Vector3.zero;
                            base.transform.GetComponent<ScriptMove>().enabled = false;
                            GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>().ivicaDole = GameObject.Find("down" + oblivionLevel).transform;
                            GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>().ivicaGore = GameObject.Find("up" + oblivionLevel).transform;
                            string focusLevel = InGameManager.LoadLevel;
                            string nextLevel = "Level_" + InGameManager.LoadLevel.Split(new char[]
                            {
                                '_'
                            })[1] + "_" + (int.Parse(InGameManager.LoadLevel.Split(new char[]
                            {
                                '_'
                            })[2]) + 1);
                            if (GameObject.Find(nextLevel) != null)
                            {
                                focusLevel = nextLevel;
                            }
                            base.StartCoroutine(this.FocusOblivionCameraOnObject(focusLevel));
                        }
                    }
                }
                if (SoundManager.SoundOn)
                {
                    GameObject.Find("closeTranistionSound").GetComponent<AudioSource>().Play();
                }
                this.canvasRef.ShowMenuMapBottom(false);
                this.buttonExitCave = GameObject.Find("ButtonEXIT");
                this.buttonZoom = GameObject.Find("ButtonZoom");
                if (!this.insideCave && !this.insideOblivion)
                {
                    this.buttonExitCave.SetActive(false);
                    if (this.showQuest)
                    {
                        this.ButtonQuest.SetActive(true);
                    }
                }
                else
                {
                    // Inside a cave or oblivion, the quest button is hidden and the exit button is
                    // left visible.
                    this.ButtonQuest.SetActive(false);
                }
            }
            else
            {
                // Any other previous scene lands here. The "Story" key separates a normal map
                // intro from the first-run prologue.
                if (PlayerPrefs.HasKey("Story"))
                {
                    GameObject.Find("TransitionToMap").transform.GetChild(2).GetChild(0).Text().text = LanguageManager.loadingText;
                    // Offers the Facebook login only after Level_7 has stars, when not logged in,
                    // when clickContinueTutorial is set, and when the player has not chosen
                    // "SkipFB".
                    if (LevelsManager.activeObject.levelsList["Level_7"].starsNumber > 0 && !FB.IsLoggedIn && this.clickContinueTutorial && !PlayerPrefs.HasKey("SkipFB"))
                    {
                        this.canvasRef.OpenFacebook();
                    }
                    base.GetComponent<Animation>().Play("KameraMapIntro");
                    this.canvasRef.ShowMenuMapBottom(false);
                    this.buttonExitCave = GameObject.Find("ButtonEXIT");
                    this.buttonZoom = GameObject.Find("ButtonZoom");
                    if (!this.insideCave && !this.insideOblivion)
                    {
                        this.buttonExitCave.SetActive(false);
                        if (this.showQuest)
                        {
                            this.ButtonQuest.SetActive(true);
                        }
                    }
                    this.SetQuests(string.Empty, MapSceneScript.newQuest);
                }
                else
                {
                    // On first run, "Story" is saved at once so the prologue is not replayed. The
                    // code creates the main "save your dog" event with a fresh id, saves the
                    // raised eventID counter, and links the event to minionsWithDog by name. It
                    // then hides minionsWithDog and the turnOffIfStory objects, shows storyHolder,
                    // and plays the story camera animation with manual camera movement disabled.
                    try
                    {
                        AnalyticsManager.CustomEvent("MapFirstStart");
                        PlayerPrefs.SetInt("Story", 1);
                        GameObject.Find("TransitionToMap").transform.GetChild(2).GetChild(0).Text().text = LanguageManager.loadingText;
                        if (SoundManager.MusicOn)
                        {
                            GameObject.Find("musicToPass").GetComponent<AudioSource>().Stop();
                        }
                        EventScript eventScript = new EventScript();
                        eventScript.activeObj = true;
                        eventScript.eventDescription = "saveYourDogText";
                        eventScript.eventType = GameEventTypeEnum.Main;
                        eventScript.whatsNeeded = "Main";
                        eventScript.id = EventManager.activeObject.ReturnID();
                        EventManager.eventID++;
                        PlayerPrefs.SetInt("eventID", EventManager.eventID);
                        eventScript.rewardType = "Main";
                        eventScript.rewardNumber = 1;
                        eventScript.objectName = this.minionsWithDog.name;
                        EventManager.activeObject.AddEvent(eventScript);
                        this.SetQuests(string.Empty, true);
                        this.minionsWithDog.SetActive(false);
                        if (SoundManager.SoundOn)
                        {
                            GameObject.Find("storySound").GetComponent<AudioSource>().Play();
                        }
                        this.storyActive = true;
                        GameObject[] storyHidden = this.turnOffIfStory;
                        for (int i = 0; i < storyHidden.Length; i++)
                        {
                            GameObject hiddenObject = storyHidden[i];
                            hiddenObject.SetActive(false);
                        }
                        base.GetComponent<ScriptMove>().enabled = false;
                        base.GetComponent<Animation>().Play("KameraMapStory");
                        GameObject[] storyObjects = this.storyHolder;
                        for (int i = 0; i < storyObjects.Length; i++)
                        {
                            GameObject storyObject = storyObjects[i];
                            storyObject.SetActive(true);
                        }
                        this.canvasRef.ShowMenuStory();
                        GameObject.Find("ButtonSkipp").transform.GetChild(0).Text().text = LanguageManager.skipText;
                        GameObject.Find("NarationBackground_2").transform.GetChild(0).Text().text = LanguageManager.meanwhileText;
                        GameObject.Find("NarationBackground").transform.GetChild(0).Text().text = LanguageManager.prologueText;
                    }
                    catch
                    {
                        Debug.Log("MapError: story");
                    }
                }
            }
        }
        // Friends are placed only when no story sequence is running, meaning not the first-run
        // prologue and not the Level_38 sequence.
        if (!this.storyActive)
        {
            this.PlaceFriends();
        }
        try
        {
            // Records this scene's name so the next map load can tell where the player came from.
            // moved is raised and touch input is set to simulate mouse events.
            MapSceneScript.previousScene = Application.loadedLevelName;
            Input.simulateMouseWithTouches = true;
            MapSceneScript.moved = true;
            if (!this.insideCave && !this.insideOblivion)
            {
                // viewRectHide is the camera's visible area grown to 1.2 times around the camera
                // position, and viewRectShow is a smaller area. For example, with orthographicSize
                // 5, aspect 1.6 and the camera at (0,0), the hide rect is x -9.6, y -6, width
                // 19.2, height 12, and the show rect is x -7.2, y -4.5, width 14.4, height 8.
                MapSceneScript.viewRectHide = new Rect(base.transform.position.x - base.GetComponent<Camera>().orthographicSize * base.GetComponent<Camera>().aspect * 1.2f, base.transform.position.y - base.GetComponent<Camera>().orthographicSize * 1.2f, base.GetComponent<Camera>().orthographicSize * base.GetComponent<Camera>().aspect * 2f * 1.2f, base.GetComponent<Camera>().orthographicSize * 2f * 1.2f);
                MapSceneScript.viewRectShow = new Rect(base.transform.position.x - base.GetComponent<Camera>().orthographicSize * base.GetComponent<Camera>().aspect * 0.9f, base.transform.position.y - base.GetComponent<Camera>().orthographicSize * 0.9f, base.GetComponent<Camera>().orthographicSize * base.GetComponent<Camera>().aspect * 2f * 0.9f, base.GetComponent<Camera>().orthographicSize * 2f * 0.8f);
            }
            else
            {
                // Inside a cave or oblivion, the rectangles are centred on that area's camera in
                // place of the main map camera.
                if (this.insideCave)
                {
                    MapSceneScript.viewRectHide = new Rect(this.caveCamera.transform.position.x - this.caveCamera.orthographicSize * base.GetComponent<Camera>().aspect * 1.2f, this.caveCamera.transform.position.y - this.caveCamera.orthographicSize * 1.2f, this.caveCamera.orthographicSize * this.caveCamera.aspect * 2f * 1.2f, this.caveCamera.orthographicSize * 2f * 1.2f);
                    MapSceneScript.viewRectShow = new Rect(this.caveCamera.transform.position.x - this.caveCamera.orthographicSize * base.GetComponent<Camera>().aspect * 0.9f, this.caveCamera.transform.position.y - this.caveCamera.orthographicSize * 0.9f, this.caveCamera.orthographicSize * this.caveCamera.aspect * 2f * 0.9f, this.caveCamera.orthographicSize * 2f * 0.8f);
                }
                else
                {
                    MapSceneScript.viewRectHide = new Rect(this.oblivionCamera.transform.position.x - this.oblivionCamera.orthographicSize * base.GetComponent<Camera>().aspect * 1.2f, this.oblivionCamera.transform.position.y - this.oblivionCamera.orthographicSize * 1.2f, this.oblivionCamera.orthographicSize * this.oblivionCamera.aspect * 2f * 1.2f, this.oblivionCamera.orthographicSize * 2f * 1.2f);
                    MapSceneScript.viewRectShow = new Rect(this.oblivionCamera.transform.position.x - this.oblivionCamera.orthographicSize * base.GetComponent<Camera>().aspect * 0.9f, this.oblivionCamera.transform.position.y - this.oblivionCamera.orthographicSize * 0.9f, this.oblivionCamera.orthographicSize * this.oblivionCamera.aspect * 2f * 0.9f, this.oblivionCamera.orthographicSize * 2f * 0.8f);
                }
            }
        }
        catch
        {
            Debug.Log("MapError: camera");
        }
        // The map starts zoomed in on every load.
        MapSceneScript.zoomOutBool = false;
        // Each manager is created from Resources when no object with its name is found in the
        // scene.
        if (GameObject.Find("LevelsManager") == null)
        {
            UnityEngine.Object.Instantiate(Resources.Load("LevelsManager"));
        }
        if (GameObject.Find("CoinsManager") == null)
        {
            UnityEngine.Object.Instantiate<GameObject>(Resources.Load("CoinsManager") as GameObject);
        }
        if (GameObject.Find("ResourcesManager") == null)
        {
            UnityEngine.Object.Instantiate<GameObject>(Resources.Load("ResourcesManager") as GameObject);
        }
        this.sheepSound = GameObject.Find("sheepSound").GetComponent<AudioSource>();
        try
        {
            // Teleports are walked from the last child to the first. An unlocked teleport has its
            // first two children hidden and its collider disabled, and it is counted. A locked
            // teleport is hidden the same way, but not counted, when the next sibling exists and
            // the level named by the segment after '_' in that sibling's name is unlocked. For
            // example, a sibling named "name_40" checks Level_40.
            int unlockedTeleportCount = 0;
            Transform teleports = GameObject.Find("Teleports").transform;
            for (int i = teleports.childCount - 1; i >= 0; i--)
            {
                if (LevelsManager.activeObject.unlockedTeleports.ContainsKey(teleports.GetChild(i).name))
                {
                    if (LevelsManager.activeObject.unlockedTeleports[teleports.GetChild(i).name])
                    {
                        teleports.GetChild(i).GetChild(0).gameObject.SetActive(false);
                        teleports.GetChild(i).GetChild(1).gameObject.SetActive(false);
                        teleports.GetChild(i).GetComponent<Collider>().enabled = false;
                        unlockedTeleportCount++;
                    }
                    else
                    {
                        if (i + 1 < teleports.childCount)
                        {
                            string nextLevelNumber = teleports.GetChild(i + 1).name.Split("_"[0])[1];
                            LevelInfo levelInfo = LevelsManager.activeObject.levelsList["Level_" + nextLevelNumber];
                            if (levelInfo.unlocked)
                            {
                                Debug.Log("PassedTeleport");
                                teleports.GetChild(i).GetChild(0).gameObject.SetActive(false);
                                teleports.GetChild(i).GetChild(1).gameObject.SetActive(false);
                                teleports.GetChild(i).GetComponent<Collider>().enabled = false;
                            }
                        }
                    }
                }
            }
            // Nine or more unlocked teleports grant the teleporter achievement once, saved in
            // PlayerPrefs and GoogleManager.
            if (unlockedTeleportCount > 8 && !GoogleManager.activeObject.teleporter)
            {
                GoogleManager.activeObject.teleporter = true;
                PlayerPrefs.SetInt("teleporter", 1);
                GoogleManager.activeObject.ReportProgress(GlobalVariables.googleTeleporterString, 100);
            }


        }
        catch
        {
            Debug.Log("MapError: teleports");
        }
        this.ShowWeakly();
        try
        {
            // The hideBeforeBossLose objects stay hidden until "hideBeforeBossLose" is saved,
            // which happens on the first Level_19 loss, on Level_19's boss unlock, or on return
            // from the character screen with Weapon01 unlocked.
            if (!PlayerPrefs.HasKey("hideBeforeBossLose"))
            {
                GameObject[] bossLoseObjects = this.hideBeforeBossLose;
                for (int i = 0; i < bossLoseObjects.Length; i++)
                {
                    GameObject bossLoseObject = bossLoseObjects[i];
                    bossLoseObject.SetActive(false);
                }
            }
            // newQuest is cleared only after every SetQuests call above has used it.
            MapSceneScript.newQuest = false;
            this.GetCoinsFromGifts();
        }
        catch
        {
            Debug.Log("MapError: end");
        }
    }
}
