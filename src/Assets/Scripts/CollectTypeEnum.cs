//What a collect mission asks for. The collect code matches a gem by name
//(tip.ToString().Contains(gem type name)), so each name holds the GemTypeEnum names it takes:
//SpecialVerticalOrSpecialHorizontal takes both striped gems. Color and Gem both mean "a gem of colour boja".
public enum CollectTypeEnum
{
	Color,
	All,
	SpecialVerticalOrSpecialHorizontal,
	SpecialHorizontal,
	SpecialVertical,
	SpecialSuper,
	Bomb,
	Stone,
	Rocket,
	Gem = Color
}
