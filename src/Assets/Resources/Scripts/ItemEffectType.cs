// What an item gives the player (PlayerScript adds the values up); the elements are the gem colours
// (ItemScript.IndexOfElement), each as flat damage and as a damage multiplier (…Percent).
public enum ItemEffectType
{
	Armor,
	BaseDamage,
	BaseDamagePercent,
	LifeCapacity,
	LifeRegeneration,
	CoinCollectBoost,
	ResourceCollectBoost,
	ResourcesBusinessBoost,
	Luck,
	DiscountRing,
	ExtraShuffle,
	ExtraSpecial,
	HighScoreMultiplier,
	Moves,
	Fire,
	Water,
	Nature,
	Light,
	Earth,
	Spirit,
	FirePercent,
	WaterPercent,
	NaturePercent,
	LightPercent,
	EarthPercent,
	SpiritPercent
}
