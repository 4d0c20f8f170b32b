/*
 * A map building unlocks once its level has stars, then pays coins on a timer through up to five
 * upgrade steps. Awake restores its state from PlayerPrefs keys ending in levelWithB, then either
 * marks a due reward ready or unlocks the building when its level is finished. Update watches the
 * deadline each frame. Collect pays out and restarts the timer; Upgrade activates the building or
 * advances a step, then restarts it. Ready and unlock states are announced as Business events in
 * EventManager, and the static startedBusiness string decides whether the shared event ID is
 * bumped.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ArabicSupport;
using System;

public class BusinessSingleScript : MonoBehaviour {
    /// <summary>
    /// Event last created for this building, or later found in activeEvents by objectName; Collect
    /// and Upgrade remove it from the list.
    /// </summary>
    private EventScript thisEvent;
    public bool collectReady;

    /// <summary>
    /// Suffix of every PlayerPrefs key of this building, and with "Level_" the key into
    /// LevelsManager.levelsList and CompleateEvent.
    /// </summary>
    public string levelWithB;

    public string FarmName = "Stone Farm";

    public bool unlocked;

    public ResourcesType step1Type;
    public ResourcesType step2Type;
    public ResourcesType step3Type;
    public ResourcesType step4Type;
    public ResourcesType step5Type;

    /// <summary>
    /// Expected range 1 to 5; the step getters treat any other value as step 1.
    /// </summary>
    public int currentStep = 1;

    /// <summary>
    /// Coins paid by Collect while the building is at that step.
    /// </summary>
    public int step1Production = 10;
    public int step2Production =20;
    public int step3Production =30;
    public int step4Production =30;
    public int step5Production =30;

    /// <summary>
    /// step1Price is the activation price; the price of step N+1 is charged to upgrade from step N,
    /// as GetCurrentStepPrice shows.
    /// </summary>
    public int step1Price =100;
    public int step2Price =200;
    public int step3Price =300;
    public int step4Price =300;
    public int step5Price =300;

    /// <summary>
    /// Minutes, since they go to AddMinutes and are multiplied by 60 for the notification delay.
    /// </summary>
    public int step1Time =100;
    public int step2Time =200;
    public int step3Time =300;
    public int step4Time =300;
    public int step5Time =300;
    /// <summary>
    /// Static, so it is kept across scene loads; holds object names each followed by '#', and is
    /// matched with Contains(name + "#").
    /// </summary>
    public static string startedBusiness = string.Empty;
    void Awake()
    {
        // The other keys are read only when the unlocked key exists, so a fresh building keeps its
        // Inspector values.
        if (PlayerPrefs.HasKey("unlockedBusiness_" + levelWithB))
        {
            unlocked = PlayerPrefs.GetInt("unlockedBusiness_" + levelWithB) == 0 ? false : true;
            activated = PlayerPrefs.GetInt("activatedBusiness_" + levelWithB) == 0 ? false : true;
            currentStep = PlayerPrefs.GetInt("currentStepBusiness_" + levelWithB);
        }
        if(activated)
        {
            collectReady = PlayerPrefs.GetInt("collectReadydBusiness_" + levelWithB) == 0 ? false : true;
            // Not ready yet: resume the stored deadline, or start a new one from now if none was
            // saved.
            if(!collectReady)
            {
                if (PlayerPrefs.GetString("timeBusiness_" + levelWithB) != string.Empty)
                {
                    // The deadline is stored as DateTime.Ticks in a string by Collect, Upgrade and
                    // the branch below.
                    timeOfReward = new DateTime(long.Parse(PlayerPrefs.GetString("timeBusiness_" + levelWithB)));

                }
                else
                {
                    timeOfReward = DateTime.Now.AddMinutes(GetCurrentStepTime());
                    PlayerPrefs.SetString("timeBusiness_" + levelWithB, timeOfReward.Ticks.ToString());
                }
            }
            // If collectReady was loaded as true, timeOfReward was not set above and still holds
            // default(DateTime), the earliest value, so this branch also runs and shows the ready
            // state again.
            if(timeOfReward<DateTime.Now)
            {
                collectReady = true;
                PlayerPrefs.SetInt("collectReadydBusiness_" + levelWithB, collectReady ? 1 : 0);
                // The collect event is built only for objects not yet listed as started.
                if (!startedBusiness.Contains(name + "#"))
                {
                    EventScript pom = new EventScript();
                    pom.activeObj = true;
                    pom.eventDescription = "bussinesCollectText";
                    pom.eventType = GameEventTypeEnum.Business;
                    pom.id = EventManager.activeObject.ReturnID();
                    if (!startedBusiness.Contains(name + "#"))
                    {
                        EventManager.eventID++;
                    }
                    // The event counter is saved after each event is built so IDs continue after a
                    // restart.
                    PlayerPrefs.SetInt("eventID", EventManager.eventID);
                    pom.rewardType = string.Empty;
                    pom.rewardNumber = 1;
                    pom.objectName = name;
                    thisEvent = pom;
                    if (EventManager.activeObject.activeEvents == null) EventManager.activeObject.activeEvents = new List<EventScript>();
                    if (!EventManager.activeObject.activeEvents.Contains(pom))
                    {
                        EventManager.activeObject.AddEvent(thisEvent);
                    }
                }
                // The AsteriksAnimation on the first child is the marker that the building needs
                // attention.
                transform.GetChild(0).GetComponent<AsteriksAnimation>().enabled = true;
                // The deadline is dropped once the reward is ready; Collect or Upgrade writes a
                // new one.
                PlayerPrefs.DeleteKey("timeBusiness_" + levelWithB);
                PlayerPrefs.Save();
            }

        }
        else{
            // Unlocked but not activated buildings wait for Upgrade to activate them.
            if(unlocked) return;
            // The building unlocks as soon as its level has at least one star. Until then its
            // collider is off, so it cannot be hit by clicks or raycasts.
            if (LevelsManager.activeObject.levelsList["Level_" + levelWithB].starsNumber > 0)
            {
                // Tells Start to refresh the quest list after the unlock.
                setquests = true;
                Unlock();
            }
            else
            {
                GetComponent<Collider>().enabled = false;
            }
        }
    }
    private bool setquests;

    void Start()
    {

        // Start runs after the Awake of every object loaded with the scene, so the Awake checks
        // above see the list before this object is added.
        if (unlocked || activated) startedBusiness += name + "#";
        if(setquests)
        MapSceneScript.activeObject.SetQuests(string.Empty, false);
        MapSceneScript.activeObject.SetQuests(string.Empty, false);
    }
    public DateTime timeOfReward;
    public bool activated = false;
    void Update()
    {
        // Fires once per deadline; setting collectReady stops it from repeating until Collect or
        // Upgrade clears it.
        if (activated && !collectReady && timeOfReward < DateTime.Now)
        {
            transform.GetChild(0).GetComponent<AsteriksAnimation>().enabled = true;
            collectReady = true;
            EventScript pom = new EventScript();
            pom.activeObj = true;
            pom.eventDescription = "businessFinishedText";
            pom.eventType = GameEventTypeEnum.Business;
            pom.id = EventManager.activeObject.ReturnID();
            if (!startedBusiness.Contains(name + "#"))
            {
                EventManager.eventID++;
            }
            PlayerPrefs.SetInt("eventID", EventManager.eventID);
            pom.rewardType = string.Empty;
            pom.rewardNumber = 1;
            pom.objectName = name;
            thisEvent = pom;
            // The ready flag is saved and the deadline removed before the event is added, so a
            // restart goes through the ready path in Awake.
            PlayerPrefs.DeleteKey("timeBusiness_" + levelWithB);
            PlayerPrefs.SetInt("collectReadydBusiness_" + levelWithB, collectReady ? 1 : 0);
            PlayerPrefs.Save();
            if (EventManager.activeObject.activeEvents == null) EventManager.activeObject.activeEvents = new List<EventScript>();
            if (!EventManager.activeObject.activeEvents.Contains(pom))
            {
                EventManager.activeObject.AddEvent(thisEvent);
                EventManager.activeObject.SaveEvents();
            }
            // Refreshes quests with the second argument true, unlike the other calls in this
            // class.
            MapSceneScript.activeObject.SetQuests(string.Empty, true);
        }
    }

    public ResourcesType type;

    /// <summary>
    /// Pays the current step's production and restarts the timer at the same step; currentStep is
    /// not changed here.
    /// </summary>
    public void Collect() {
        timeOfReward = DateTime.Now.AddMinutes(GetCurrentStepTime());
        
        PlayerPrefs.SetInt("currentStepBusiness_" + levelWithB, currentStep);
        // With the key removed, Awake reads the flag as 0, meaning not ready.
        PlayerPrefs.DeleteKey("collectReadydBusiness_" + levelWithB);
        PlayerPrefs.SetString("timeBusiness_" + levelWithB, timeOfReward.Ticks.ToString());
        PlayerPrefs.Save();

        transform.GetChild(0).GetComponent<AsteriksAnimation>().visible = false;
        transform.GetChild(0).GetComponent<AsteriksAnimation>().enabled = false;

        transform.GetChild(0).GetChild(0).SpriteRenderer().enabled=false;
        CoinsManager.activeObject.AddCoins(GetCurrentStepProduction(), false, false);
        AnalyticsManager.ResourcesEvent(GetCurrentStepProduction(), "Reward", "Business");
        // Any multiplier other than 0 or 1 adds a second payment of ceil(production × multiplier).
        // For example, production 20 with 1.5 pays 20 + 30 = 50 coins.
        if (PlayerScript.extraBussines != 1 && PlayerScript.extraBussines!=0)
        {
            CoinsManager.activeObject.AddCoins(Mathf.CeilToInt(GetCurrentStepProduction()*PlayerScript.extraBussines), false, false);
        }
        collectReady = false;
        // The delay is in seconds; a step time of 100 minutes schedules the notification 6000
        // seconds ahead.
        NotificationManager.activeObject.SendNotification(LanguageManager.businessFinishedText, GetCurrentStepTime() * 60, GlobalVariables.biznisNotificationID);
        // After a scene load thisEvent is null, so the event is looked up by this object's name.
        if(thisEvent==null)
        {
            for (int i = 0; i < EventManager.activeObject.activeEvents.Count; i++)
            {
                if(EventManager.activeObject.activeEvents[i].objectName==name)
                {
                    thisEvent = EventManager.activeObject.activeEvents[i];
                    break;
                }
            }
            
        }
        // If no event was found, thisEvent is null and the access throws; the exception is
        // swallowed, so the payout above still stands. Note the event is removed by whatsNeeded
        // while quests are refreshed by id.
        try
        {
            string idcek = thisEvent.id;
            EventManager.activeObject.RemoveEvent(thisEvent.whatsNeeded);
            MapSceneScript.activeObject.SetQuests(idcek, false);
        }
        catch { }
        
    }

    /// <summary>
    /// Resets to step 1, marks the level's event complete and appends levelWithB to the
    /// "Businesses" key. Starting from an empty value, two unlocks give a string like "#3#5".
    /// </summary>
    public void Unlock() {
        
        
        currentStep = 1;
        EventScript pom = new EventScript();
        pom.activeObj = true;
        pom.eventDescription = "newBussinesText";
        pom.eventType = GameEventTypeEnum.Business;
        pom.id = EventManager.activeObject.ReturnID();
        if (!startedBusiness.Contains(name + "#"))
        {
            EventManager.eventID++;
        }
        PlayerPrefs.SetInt("eventID", EventManager.eventID);
        pom.rewardType = string.Empty;
        pom.rewardNumber = 1;
        pom.objectName = name;
        thisEvent = pom;
        // The "new business" event is added only for objects not listed as started.
        if (!startedBusiness.Contains(name + "#"))
        {
            if (EventManager.activeObject.activeEvents == null) EventManager.activeObject.activeEvents = new List<EventScript>();
            if (!EventManager.activeObject.activeEvents.Contains(pom))
            {
                EventManager.activeObject.AddEvent(thisEvent);
                EventManager.activeObject.SaveEvents();
            }
        }
        
        transform.GetChild(0).GetComponent<AsteriksAnimation>().enabled = true;
        unlocked = true;
        EventManager.activeObject.CompleateEvent("Level_" + levelWithB);
        PlayerPrefs.SetInt("unlockedBusiness_" + levelWithB, 1);
        PlayerPrefs.SetString("Businesses", PlayerPrefs.GetString("Businesses") + "#" + levelWithB);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The first call activates the building at step 1; each later call raises currentStep by one.
    /// Either way it clears the building's pending event and starts a new timer.
    /// </summary>
    public void Upgrade()
    {
        if(thisEvent==null)
        {
            if (EventManager.activeObject.activeEvents == null) EventManager.activeObject.activeEvents = new List<EventScript>();
            for (int i = 0; i < EventManager.activeObject.activeEvents.Count; i++)
            {
                if (EventManager.activeObject.activeEvents[i].objectName == name)
                {
                    thisEvent = EventManager.activeObject.activeEvents[i];
                    break;
                }
            }
        }
        // Here the event is removed straight from activeEvents and the list is saved, rather than
        // going through RemoveEvent as Collect does.
        if(thisEvent!=null)
        {
            string idcek = thisEvent.id;
            if(EventManager.activeObject.activeEvents!=null)
            EventManager.activeObject.activeEvents.Remove(thisEvent);
            EventManager.activeObject.SaveEvents();
            MapSceneScript.activeObject.SetQuests(idcek, false);
        }

        transform.GetChild(0).GetComponent<AsteriksAnimation>().visible = false;
        transform.GetChild(0).GetComponent<AsteriksAnimation>().enabled = false;
        transform.GetChild(0).GetChild(0).SpriteRenderer().enabled = false;
        if (!activated)
        {
            activated = true;
            PlayerPrefs.SetInt("activatedBusiness_" + levelWithB, 1);
        }
        else
        {
            currentStep++;
        }
           
        collectReady = false;
        PlayerPrefs.SetInt("collectReadydBusiness_" + levelWithB, collectReady ? 1 : 0);
        // The new deadline uses the step just reached; going from step 1 to 2 with the defaults
        // gives 200 minutes.
        timeOfReward = DateTime.Now.AddMinutes(GetCurrentStepTime());
        PlayerPrefs.SetInt("currentStepBusiness_" + levelWithB, currentStep);
        PlayerPrefs.DeleteKey("timeBusiness_" + levelWithB);
        PlayerPrefs.SetString("timeBusiness_" + levelWithB, timeOfReward.Ticks.ToString());
        PlayerPrefs.Save();

        NotificationManager.activeObject.SendNotification(LanguageManager.businessFinishedText, GetCurrentStepTime() * 60, GlobalVariables.biznisNotificationID);
    }



    /// <summary>
    /// Returns the timer length in minutes for currentStep, with step 1 as the fallback.
    /// </summary>
    public int GetCurrentStepTime()
    {
        if (currentStep == 1)
            return step1Time;
        else if (currentStep == 2)
            return step2Time;
        else if (currentStep == 3)
            return step3Time;
        else if (currentStep == 4)
            return step4Time;
        else if (currentStep == 5)
            return step5Time;
        else
            return step1Time;
    }

    /// <summary>
    /// Returns the payout for currentStep, with step 1 as the fallback.
    /// </summary>
    public int GetCurrentStepProduction()
    {
        if (currentStep == 1)
            return step1Production;
        else if (currentStep == 2)
            return step2Production;
        else if (currentStep == 3)
            return step3Production;
        else if (currentStep == 4)
            return step4Production;
        else if (currentStep == 5)
            return step5Production;
        else
            return step1Production;
    }
    /// <summary>
    /// Price of the next Upgrade: step1Price before activation, otherwise the price of the
    /// following step. For example, activated at step 2 returns step3Price. At step 5, or any value
    /// outside 1 to 4, it falls back to step1Price.
    /// </summary>
    public int GetCurrentStepPrice()
    {
        if (!activated)
            return step1Price;
        else
        {
            if (currentStep == 1)
                return step2Price;
            if (currentStep == 2)
                return step3Price;
            if (currentStep == 3)
                return step4Price;
            if (currentStep == 4)
                return step5Price;
            else
                return step1Price;
        }
    }
    /// <summary>
    /// Resource type of the next Upgrade, chosen with the same step mapping as GetCurrentStepPrice.
    /// </summary>
    public ResourcesType GetCurrentStepType()
    {
        if (!activated)
            return step1Type;
        else
        {
            if (currentStep == 1)
                return step2Type;
            if (currentStep == 2)
                return step3Type;
            if (currentStep == 3)
                return step4Type;
            if (currentStep == 4)
                return step5Type;
            else
                return step1Type;
        }
    }
}
