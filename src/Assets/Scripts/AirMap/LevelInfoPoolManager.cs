/*
 * Pools the label objects shown over levels on the map. Awake collects every child of this object
 * as a free label. SetLevelFromPool takes the last free label, or instantiates one from
 * MapSceneScript's prefab when none are free, parents it under a level and fills in its text and
 * sprites. ReturnLevelToPool puts a label back. The weekly and daily labels are single objects
 * that their Set methods move onto a level and that ReturnWeekly and ReturnDaily park away.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class LevelInfoPoolManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so it points to whichever instance woke last.
    /// </summary>
    public static LevelInfoPoolManager activeObject;
    /// <summary>
    /// Free labels, used as a stack: taken from and added at the end.
    /// </summary>
    List<GameObject> levelInfoList;
    public GameObject weekly;
    public GameObject daily;
    void Awake()
    {
        activeObject = this;
        levelInfoList = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            levelInfoList.Add(transform.GetChild(i).gameObject);
        }
    }
    public GameObject SetWeeklyLevel(GameObject level)
    {
        GameObject levelInfo = weekly;
        // The one weekly object is reused, so a second call moves it off the previous level.
        levelInfo.transform.parent = level.transform;
        levelInfo.GetComponent<LevelInfoScript>().enabled = true;
        levelInfo.transform.localPosition = Vector3.zero;
        levelInfo.transform.localScale = Vector3.one;
        // A count of 2 splits only at the first underscore, so "Level_3_2" gives "Level" and
        // "3_2", and the label shows "3/2". A name with no underscore has no result[1] and throws.
        string[] result = level.name.Split(new char[] { '_' }, 2);
        levelInfo.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text = result[1].Replace("_", "/");
        return levelInfo;
    }
    public GameObject SetDailyLevel(GameObject level)
    {
        GameObject levelInfo = daily;
        levelInfo.transform.parent = level.transform;
        levelInfo.GetComponent<LevelInfoScript>().enabled = true;
        levelInfo.transform.localPosition = Vector3.zero;
        levelInfo.transform.localScale = Vector3.one;
        string[] result = level.name.Split(new char[] { '_' }, 2);
        levelInfo.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text = result[1].Replace("_", "/");
        return levelInfo;
    }
	//Returns a GameObject as a LevelInfo and adds it as a child of level
    public GameObject SetLevelFromPool(GameObject level)
    {
        GameObject levelInfo;
        // Labels made here belong to no list until ReturnLevelToPool adds them, after which they
        // are reused like the original children.
        if (levelInfoList.Count == 0)
            levelInfo = (GameObject)Instantiate(MapSceneScript.activeObject.levelInfo);
        else{
            // Taking the last element means RemoveAt shifts nothing.
            levelInfo = levelInfoList[levelInfoList.Count - 1];
            levelInfoList.RemoveAt(levelInfoList.Count - 1);
        }
        levelInfo.GetComponent<LevelInfoScript>().enabled = true;
        levelInfo.transform.parent = level.transform;
        levelInfo.transform.localPosition = Vector3.zero;
        levelInfo.transform.localScale = Vector3.one;
        string[] result = level.name.Split(new char[] { '_' }, 2);
        levelInfo.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text = result[1].Replace("_", "/");
        // The game-type sprite is chosen from the same text after the first underscore.
        levelInfo.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = MapSceneScript.activeObject.ReturnGameTypeSprite(result[1]);
        levelInfo.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = SpriteForStars(level.name);
        return levelInfo;
    }
    public Sprite SpriteForStars(string level)
    {
        // The full name must be a key in levelsList; this lookup runs even for Enemy levels.
        int starNumber = LevelsManager.activeObject.levelsList[level].starsNumber;
        if (level.Contains("Enemy"))
            return MapSceneScript.activeObject.starSprites[8];
        // The flag comes from the "Level_" entry for the segment between the first and second
        // underscores, so "Level_3_2" reads "Level_3".
        if (LevelsManager.activeObject.levelsList["Level_" + level.Split('_')[1]].moreStars)
        {
            // With moreStars, 1, 2 and 3 stars map to sprites 2, 3 and 4; 0 and -1 both map to 5;
            // any other count maps to 1.
            if (starNumber == 1)
            {
                return MapSceneScript.activeObject.starSprites[2];
            }
            else if (starNumber == 2)
            {
                return MapSceneScript.activeObject.starSprites[3];
            }
            else if (starNumber == 3)
            {
                return MapSceneScript.activeObject.starSprites[4];
            }
            else if (starNumber == 0)
            {
                return MapSceneScript.activeObject.starSprites[5];
            }
            else if (starNumber == -1)
            {
                return MapSceneScript.activeObject.starSprites[5];
            }
            else
                return MapSceneScript.activeObject.starSprites[1];
        }
        else
        {
            // Without moreStars, 0 maps to sprite 0, 1 to 1 and -1 to 7; any other count, such as
            // 2, maps to 6.
            if (starNumber == 0)
            {
                return MapSceneScript.activeObject.starSprites[0];
            }
            else if (starNumber == 1)
            {
                return MapSceneScript.activeObject.starSprites[1];
            }
            else if (starNumber == -1)
            {
                return MapSceneScript.activeObject.starSprites[7];
            }
            else
                return MapSceneScript.activeObject.starSprites[6];
        }
    }
    public void ReturnLevelToPool(GameObject levelInfo)
    {
        levelInfo.transform.parent = transform;
        // Scale is not reset here; SetLevelFromPool sets it again when the label is reused.
        levelInfo.GetComponent<LevelInfoScript>().enabled = false;
        levelInfo.transform.localPosition = Vector3.zero;
        levelInfoList.Add(levelInfo);
    }

    internal void ReturnDaily()
    {
        if (daily != null)
        {
            daily.transform.parent = null;
            // Unparented and placed at world position (-50, -50, -50), so the label no longer
            // follows any level.
            daily.transform.position = Vector3.one * -50;
        }
    }

    internal void ReturnWeekly()
    {
        if (weekly != null)
        {
            weekly.transform.parent = null;
            weekly.transform.position = Vector3.one * -50;
        }
    }
}
