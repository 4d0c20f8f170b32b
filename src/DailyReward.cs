/*
 * Runs a persistent daily-reward timer reachable through activeObject. The start of the current
 * wait is stored in PlayerPrefs as DateTime ticks under dailyStart_ignore_, and the streak day is
 * stored under dailyStep. Awake and ReloadObjects load that state and judge it against
 * GlobalVariables.secondsBetween, Update polls the clock until the reward is ready, and
 * DailyCollected advances the streak and restarts the wait.
 */
using System;
using UnityEngine;

public class DailyReward : MonoBehaviour
{
    public static DailyReward activeObject;

    [HideInInspector]
    public int dailyStep = 1;
    [HideInInspector]
    public bool dailyReady;

    public DateTime startTime;
    // Use this for initialization
    void Awake()
    {
        name = GetType().ToString();
        activeObject = this;
        // DontDestroyOnLoad keeps activeObject pointing at a live object across scene loads.
        DontDestroyOnLoad(gameObject);

        if (PlayerPrefs.HasKey("dailyStart_ignore_"))
        {
            try
            {
                startTime = new DateTime(Int64.Parse(PlayerPrefs.GetString("dailyStart_ignore_")));
            }
            catch{
                NotificationManager.activeObject.SendNotification(LanguageManager.dailyRewardText, GlobalVariables.secondsBetween, GlobalVariables.dailyRewardNotificationID);
                // Unreadable ticks are replaced by a start one day ahead, so readiness comes a day
                // plus secondsBetween from now.
                startTime = DateTime.Now.AddDays(1);
                PlayerPrefs.SetString("dailyStart_ignore_",startTime.Ticks.ToString());

            }
			
			dailyStep=PlayerPrefs.GetInt("dailyStep");
			
			if (startTime.AddSeconds(GlobalVariables.secondsBetween) < DateTime.Now)
			{
				
				dailyReady=true;
				
			}
			
			// With secondsBetween of 100 and a start 250 seconds ago, both checks pass: the reward
			// is ready and the streak returns to 1.
			if (startTime.AddSeconds(GlobalVariables.secondsBetween*2) < DateTime.Now)
			{
				
				dailyStep=1;
                PlayerPrefs.SetInt("dailyStep", dailyStep);
			}
        }
		else
        {
            NotificationManager.activeObject.SendNotification(LanguageManager.dailyRewardText, 86400, GlobalVariables.dailyRewardNotificationID);
            dailyStep = 1;
            startTime = DateTime.Now;
            PlayerPrefs.SetString("dailyStart_ignore_", startTime.Ticks.ToString());
            PlayerPrefs.SetInt("dailyStep", dailyStep);
            PlayerPrefs.Save();

        }
    }

    public void ReloadObjects() {
        if (PlayerPrefs.HasKey("dailyStart_ignore_"))
        {
            try
            {
                startTime = new DateTime(Int64.Parse(PlayerPrefs.GetString("dailyStart_ignore_")));
            }
            catch {
                startTime = DateTime.Now.AddDays(1);
                PlayerPrefs.SetString("dailyStart_ignore_", startTime.Ticks.ToString());

            }

            dailyStep = PlayerPrefs.GetInt("dailyStep");

            // Same checks as Awake but without notifications; dailyReady is only ever raised here,
            // never cleared.
            if (startTime.AddSeconds(GlobalVariables.secondsBetween) < DateTime.Now)
            {

                dailyReady = true;

            }

            if (startTime.AddSeconds(GlobalVariables.secondsBetween * 2) < DateTime.Now)
            {

                dailyStep = 1;
                PlayerPrefs.SetInt("dailyStep", dailyStep);
            }
        }
        else
        {
            dailyStep = 1;
            startTime = DateTime.Now;
            PlayerPrefs.SetString("dailyStart_ignore_", startTime.Ticks.ToString());
            PlayerPrefs.SetInt("dailyStep", dailyStep);
            PlayerPrefs.Save();

        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!dailyReady)
        {
            if (startTime.AddSeconds(GlobalVariables.secondsBetween) < DateTime.Now)
            {

                dailyReady = true;
                if (Application.loadedLevelName == "MapScene")
                {
                    MapSceneScript.activeObject.ShowDaily();
                }
            }

            if (startTime.AddSeconds(GlobalVariables.secondsBetween * 2) < DateTime.Now)
            {

                dailyStep = 1;
                PlayerPrefs.SetInt("dailyStep", dailyStep);
            }
        }
        else if(Application.loadedLevelName!="MapScene"){
            dailyReady = false;
        }

    }

    public void DailyCollected()
    {
        dailyReady = false;
        dailyStep++;
        // Wraps after seven: 7 becomes 8, then 1.
        if (dailyStep > 7) {
            dailyStep = 1;
        }
        startTime = DateTime.Now;
        NotificationManager.activeObject.SendNotification(LanguageManager.dailyRewardText, 86400, GlobalVariables.dailyRewardNotificationID);
        PlayerPrefs.SetString("dailyStart_ignore_", startTime.Ticks.ToString());
        PlayerPrefs.SetInt("dailyStep", dailyStep);
        PlayerPrefs.Save();
    }
}
