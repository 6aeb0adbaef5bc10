// One stat of an item (NGUI's inventory example, as the project extended it).
[System.Serializable]
public class InvStat
{
	public enum Identifier
	{
		Health,
		HealthRecover,
		Breath,
		Armor,
		Mana,
		ManaRecover,
		LootDistance,
		RedLight,
		GreenLight,
		BlueLight,
	}

	/// <summary>
	/// Added amounts are summed onto the base value, Percent amounts then scale the total.
	/// </summary>
	public enum Modifier
	{
		Added,
		Percent,
	}

	public Identifier id;
	public Modifier modifier;
	public float amount;
}
