/*
 * Bonus and Scale pair keyed by a class type id.
 */
namespace Domain
{
	public class EventScoreClassScaling
	{
		public int ClassTypeId { get; set; }
		public float Bonus { get; set; }
		public float Scale { get; set; }
	}
}
