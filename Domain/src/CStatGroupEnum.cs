namespace Domain
{
	/// <summary>
	/// Stat groups of IMonster.GetStat: life and mana; in each group id 1 is the current value
	/// and id 2 the maximum (CPrimaryStatEnum).
	/// </summary>
	public enum CStatGroupEnum
	{
		Primary = 1,
		Mana = 2,
	}

	public enum CPrimaryStatEnum
	{
		Life = 1,
		MaxLife = 2,
	}
}
