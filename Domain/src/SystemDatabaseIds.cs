namespace Domain
{
	// Fixed ids of game data rows that the client code names.
	public static class SystemDatabaseIds
	{
		// As the Vhorse game data numbers its rider slots (the store treats slot 4 as the shirt's).
		public enum EquipSlotsId
		{
			Head = 1,
			Legs = 2,
			Foots = 3,
			Body = 4,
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
