//One level of LevelsManager.levelsList ("Level_7", "Level_15_3"). A value: LevelsManager fills one and adds a copy
//per level, and callers change a level by taking it out, changing the copy and putting it back.
public struct LevelInfo
{
	//the level's number as in its name: "7", "15_3"
	public string levelName;
	//mission type line of the level's table ("ScoreInTurns" ...), or "Multiple"
	public string levelType;
	//name of the level that follows it
	public string next;
	//-1 locked, 0 open, 1..3 stars won
	public int starsNumber;
	/// <summary>
	/// saved with the stars by SaveLevel
	/// </summary>
	public int highScore;
	/// <summary>
	/// from the MoreStars pref; main levels also with 2+ stars
	/// </summary>
	public bool moreStars;
	/// <summary>
	/// true on load whenever starsNumber isn't -1
	/// </summary>
	public bool unlocked;
}
