/*
 * Bonus and Scale pair keyed by an animal stat type id.
 */
namespace Domain
{
	public class EventScoreStatScaling
	{
		public int AnimalStatTypeId { get; set; }
		public float Bonus { get; set; }
		public float Scale { get; set; }
	}
}
