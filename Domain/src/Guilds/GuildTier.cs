namespace Domain.Guilds
{
	/// <summary>
	/// A rank in a guild; Flags holds the GuildMemberAction bits its members may use.
	/// </summary>
	public class GuildTier : ILongId
	{
		public long Id { get; set; }
		public long GuildId { get; set; }
		public int Tier { get; set; }
		public string Name { get; set; }
		public int Flags { get; set; }

		public bool HasFlag(int flag)
		{
			return (Flags & flag) != 0;
		}
	}
}
