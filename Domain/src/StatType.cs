namespace Domain
{
	// Animal stat type ids as the game data numbers them.
	public enum StatType
	{
		Speed = 1,
		Stamina = 2,
		Agility = 3,
	}
}
