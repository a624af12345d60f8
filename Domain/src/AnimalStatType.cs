namespace Domain
{
	public class AnimalStatType
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public int SpeciesTypeId { get; set; }

		/// <summary>
		/// When set, a foal's base value comes only from its parents, not from its breed.
		/// </summary>
		public bool BreedingOnlyLooksAtParents { get; set; }
	}
}
