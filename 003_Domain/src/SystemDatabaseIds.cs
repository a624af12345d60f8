namespace Domain
{
	// Fixed ids of game data rows that the client code names.
	public static class SystemDatabaseIds
	{
		public enum EquipSlotsId
		{
			Head = 1,
			Body = 2,
			Legs = 3,
			Foots = 4,
			Hair = 5,
		}

		public enum ItemTypesId
		{
			CharacterBoots = 1,
		}

		// Blend shape index (0-based) of the weight mesh type.
		public enum AnimalMeshTypesId
		{
			Weight = 1,
		}
	}
}
