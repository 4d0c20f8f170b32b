//A player's result on one level (GameUser.levelsInfo); stars -1 = not played.
public struct ScoreAndStars
{
	public int score;
	public int stars;
}
