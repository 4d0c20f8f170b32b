using UnityEngine;

//On a level of the map ("Level_7", "Level_15_3"). levelType is the game-scene background the level is played on
//(MapSceneScript passes it to InGameManager.backgroundType when the level is opened). While the level is open
//(MapSceneScript enables this when it unlocks the level and sends Start again) and on screen, it wears an info
//badge from LevelInfoPoolManager: the weekly or daily badge when the week's or day's quest is on it; a regular
//badge goes back to the pool by itself (LevelInfoScript) when the level leaves the screen.
public class SingleLevelInfo : MonoBehaviour
{
	public int levelType;
	private GameObject levelInfo;

	void Start()
	{
		enabled = LevelsManager.activeObject.levelsList.ContainsKey(name) && LevelsManager.activeObject.levelsList[name].unlocked;
		GetComponent<Collider>().enabled = enabled || name.Split('_').Length == 3;
	}

	void Update()
	{
		if (levelInfo != null && levelInfo.transform.parent != transform)
		{
			levelInfo = null;
		}
		if (levelInfo == null && MapSceneScript.viewRectShow.Contains(transform.position))
		{
			MapSceneScript map = MapSceneScript.activeObject;
			if (map.weekly != null && map.weekly.objectName == name)
			{
				levelInfo = LevelInfoPoolManager.activeObject.SetWeeklyLevel(gameObject);
			}
			else if (map.daily != null && map.daily.objectName == name)
			{
				levelInfo = LevelInfoPoolManager.activeObject.SetDailyLevel(gameObject);
			}
			else
			{
				levelInfo = LevelInfoPoolManager.activeObject.SetLevelFromPool(gameObject);
			}
		}
	}

	//the week's or day's quest on this level is over (its badge is parked by LevelInfoPoolManager): a regular
	//badge comes next
	void WeeklyOrDailyReset()
	{
		levelInfo = null;
	}
}
