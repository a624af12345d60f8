namespace Domain.Guilds
{
	/// <summary>
	/// A guild (a "club" in Vhorse) with its bank of play money.
	/// </summary>
	public class Guild
	{
		public long Id { get; set; }
		public string Name { get; set; }
		public int GuildTypeId { get; set; }
		public long OwnerId { get; set; }
		public string OwnerName { get; set; }
		public long Money { get; set; }
	}
}
