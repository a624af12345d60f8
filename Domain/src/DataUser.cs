namespace Domain
{
	/// <summary>
	/// The public database row of a user, keyed by the user's DatabaseId.
	/// </summary>
	public class DataUser
	{
		public long Id { get; set; }
		public string UserId { get; set; }
		public string Name { get; set; }
		public string SecondName { get; set; }
		public string CurrentCharId { get; set; }
	}
}
