namespace Domain
{
	/// <summary>
	/// How well an animal suits one event group (BreedEventSuitabilityId is the event group type id).
	/// </summary>
	public class AnimalSuitability
	{
		public int BreedEventSuitabilityId { get; set; }
		public float SuitabilityAmount { get; set; }
	}
}
