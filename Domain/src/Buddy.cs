namespace Domain
{
	/// <summary>
	/// One side of a friendship: UserId owns the row, BuddyId is the other player (both database
	/// ids as text).
	/// </summary>
	public class Buddy
	{
		public long Id { get; set; }
		public string UserId { get; set; }
		public string BuddyId { get; set; }
		public string BuddyName { get; set; }
		public bool Accepted { get; set; }
		public int ZoneId { get; set; }
	}
}
