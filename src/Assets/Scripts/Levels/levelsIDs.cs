using System;

//A level as the map's quest list opens it: its map name ("Level_7", the key of LevelsManager.levelsList and of
//MapSceneScript.selectedLevel) and its mission type as a number (GameTypes). Made from a LevelInfo.
public class levelsIDs
{
	public string levelName;
	public int typeNumber;

	public static implicit operator levelsIDs(LevelInfo info)
	{
		levelsIDs ids = new levelsIDs();
		ids.levelName = "Level_" + info.levelName;
		//"ScoreInTurns" -> PointsTurns, "BringDownInTime" -> BringDownTime ...; "Multiple" stays PointsTurns
		GameTypes type = GameTypes.PointsTurns;
		if (info.levelType != null)
		{
			// Enum.TryParse is case-sensitive, and on a failed parse it sets type to GameTypes'
			// zero value rather than keeping the PointsTurns set above.
			Enum.TryParse<GameTypes>(info.levelType.Trim().Replace("Score", "Points").Replace("In", string.Empty), out type);
		}
		ids.typeNumber = (int)type;
		return ids;
	}
}
