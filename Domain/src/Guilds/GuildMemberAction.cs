namespace Domain.Guilds
{
	/// <summary>
	/// Permission bits of GuildTier.Flags.
	/// </summary>
	public enum GuildMemberAction
	{
		DealGuildResources = 2,
		AcceptApplications = 4,
	}
}
