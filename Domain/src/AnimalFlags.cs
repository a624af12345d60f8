namespace Domain
{
	/// <summary>
	/// Bits of Animal.Flags, as an enum; the values match AnimalFlag.
	/// </summary>
	public enum AnimalFlags
	{
		Female = 1,
		NotInStables = 2,
		ForStud = 4,
		TrainedToday = 8,
		ForSale = 16,
		WildCaught = 32,
		Castrated = 64,
		Retired = 128,
	}
}
