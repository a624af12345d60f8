namespace Domain
{
	/// <summary>
	/// A friend from the player's social network; Id is the friend's user id.
	/// </summary>
	public class Friend
	{
		public string Id { get; set; }
		public string Name { get; set; }
	}
}
