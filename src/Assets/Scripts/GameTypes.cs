//Mission types of a level, each played in turns or in time; the level tables name them ScoreInTurns,
//ScoreInTime, CollectInTurns ... BattleInTime ("Score" is Points). An unset mission (default) is PointsTurns.
public enum GameTypes
{
	PointsTurns = 0,
	PointsTime,
	CollectTurns,
	CollectTime,
	BringDownTurns,
	BringDownTime,
	JellyTurns,
	JellyTime,
	RocketTurns,
	RocketTime,
	DigTurns,
	DigTime,
	BalanceTurns,
	BalanceTime,
	BattleTurns,
	BattleTime
}
