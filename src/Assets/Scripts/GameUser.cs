using UnityEngine;
using System.Collections.Generic;

//A player as the social code knows him: a friend loaded from the cloud (ParseManager / App42Manager.FriendsList),
//or a row the game builds for a level's score list (the enemy, the local user).
//Serializable: ParseManager's public friendsList is used without being created, as the scene keeps it.
[System.Serializable]
public class GameUser
{
	public string objectID;
	public string name;
	public Sprite sprite;
	public Texture2D picture;
	public string pictureURL;

	/// <summary>
	/// Each id sits beside a bool for the same service below. The class has no code of its own, so
	/// nothing keeps an id and its bool in step.
	/// </summary>
	public string facebookID;
	public string googleID;
	public string gameCenterID;
	public bool facebookUser;
	public bool googleUser;
	public bool gameCenterUser;

	//score and stars per level, under "levelData_Stars" + level name ("levelData_StarsLevel_7")
	public Dictionary<string, ScoreAndStars> levelsInfo;
	//all stars; -1 while unknown
	public int stars;
	//furthest level reached; -1 while unknown
	public int friendLastLevel;
}
