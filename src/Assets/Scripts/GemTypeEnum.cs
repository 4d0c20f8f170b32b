//Gem types. The numbers are the ones the code casts from ints: OfarbajSe(colour, 0) is a regular gem,
//4 Frozen, 7+n Stone/Stone2/Stone3, 12+n Jelly/Jelly2 (jelly grid of the level table), 15 Gate,
//17 KillerBomb, 20 Chameleon, 21 Key, 22 BoxOnBottom, 24 MedKit; the striped gems and the bomb pick their
//sprite block with Sprites[colour + 6*type].
public enum GemTypeEnum
{
	Regular = 0,
	SpecialVertical = 1,
	SpecialHorizontal = 2,
	Bomb = 3,
	Frozen = 4,
	SpecialSuper = 5,
	Contagious = 6,
	Stone = 7,
	Stone2 = 8,
	Stone3 = 9,
	DeadMoveThrough = 10,
	Dead = 11,
	DropDown = 12,
	Jelly = 13,
	Jelly2 = 14,
	Gate = 15,
	Rocket = 16,
	KillerBomb = 17,
	FrozenKillerBomb = 18,
	MagicBreaker = 19,
	Chameleon = 20,
	Key = 21,
	BoxOnBottom = 22,
	ResourcesDrop = 23,
	MedKit = 24,
	SaveThings = 25,
	Jumper = 26,
	None = 27,
	//other names the scripts use for the regular gem
	Normal = Regular,
	NORMAL = Regular
}
