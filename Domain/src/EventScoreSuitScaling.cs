/*
 * Bonus and Scale pair keyed by an event group type id.
 */
namespace Domain
{
	public class EventScoreSuitScaling
	{
		public int EventGroupTypeId { get; set; }
		public float Bonus { get; set; }
		public float Scale { get; set; }
	}
}
