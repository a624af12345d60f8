namespace Domain
{
	/// <summary>
	/// How well a breed suits one event group.
	/// </summary>
	public class BreedEventSuitability
	{
		public int EventGroupTypeId { get; set; }
		public float Amount { get; set; }
	}
}
