/*
 * Guild kinds, numbered from 1; zero, the default, has no name.
 */
namespace Domain.Guilds
{
	public enum GuildType
	{
		Normal = 1,
		HorseRanch = 2,
	}
}
