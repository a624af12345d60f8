namespace Domain
{
	/// <summary>
	/// A group of related events (racing, jumping...); animals have a suitability for each.
	/// </summary>
	public class EventGroupType
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
