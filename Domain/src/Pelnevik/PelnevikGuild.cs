/*
 * Guild subclass that declares no members beyond those of Guild.
 */
using Domain.Guilds;

namespace Domain.Pelnevik
{
	public class PelnevikGuild : Guild
	{
	}
}
