//Kinds of quests (EventScript.eventType). The names are saved and read back as text (EventScript.ToString /
//EventTypeFromString). The quest list's click handler treats the value 5 among Main/Main2/Weapon/Fixed as the
//quest that sends the player to a level by teleport: that is Main2.
public enum GameEventTypeEnum
{
	Fixed = 0,
	Daily = 1,
	Weekly = 2,
	Holiday = 3,
	Main = 4,
	Main2 = 5,
	Weapon = 6,
	RewardRemoval = 7,
	SideStars = 8,
	SideResources = 9,
	SideDays = 10,
	SideSocial = 11,
	Side = 12,
	Business = 13
}
