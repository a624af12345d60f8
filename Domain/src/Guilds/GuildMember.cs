namespace Domain.Guilds
{
	/// <summary>
	/// A user's membership of a guild; a lower Tier number ranks higher (1 is the guild master).
	/// </summary>
	public class GuildMember : ILongId
	{
		public long Id { get; set; }
		public long GuildId { get; set; }
		public long UserId { get; set; }
		public string Name { get; set; }
		public int Tier { get; set; }
		public string TierName { get; set; }
	}
}
