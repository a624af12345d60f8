/*
 * Bonus and Scale pair keyed by a breed type id.
 */
namespace Domain
{
	public class EventScoreBreedScaling
	{
		public int BreedTypeId { get; set; }
		public float Bonus { get; set; }
		public float Scale { get; set; }
	}
}
