/// <summary>
/// An item's kind; ArmoryScript's catalogue holds weapons, armor and rings.
/// </summary>
public enum ItemType
{
	Weapon,
	Armor,
	Ring,
	Pet
}
