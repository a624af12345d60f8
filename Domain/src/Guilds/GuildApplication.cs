/*
 * Record linking a user id to a guild id with a message, keyed by Id.
 */
namespace Domain.Guilds
{
	public class GuildApplication : ILongId
	{
		public long Id { get; set; }
		public long GuildId { get; set; }
		public long UserId { get; set; }
		public string Message { get; set; }
	}
}
