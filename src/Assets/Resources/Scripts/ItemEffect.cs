/// <summary>
/// One item effect: a kind and its amount. The two tests depend on each element block staying
/// contiguous in ItemEffectType's order.
/// </summary>
public class ItemEffect
{
	public ItemEffectType type;
	public float value;

	public ItemEffect(ItemEffectType type, float value)
	{
		this.type = type;
		this.value = value;
	}

	public bool IsPureElementalDamage()
	{
		return type >= ItemEffectType.Fire && type <= ItemEffectType.Spirit;
	}

	public bool IsPercentElementalDamage()
	{
		return type >= ItemEffectType.FirePercent && type <= ItemEffectType.SpiritPercent;
	}
}
