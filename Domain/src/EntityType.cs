namespace Domain
{
	/// <summary>
	/// A kind of thing rewards and shop items refer to (1 currency, 2 item, ...).
	/// </summary>
	public class EntityType
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
