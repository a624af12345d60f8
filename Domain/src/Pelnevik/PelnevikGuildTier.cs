/*
 * Guild tier subclass adding nothing to GuildTier.
 */
using Domain.Guilds;

namespace Domain.Pelnevik
{
	public class PelnevikGuildTier : GuildTier
	{
	}
}
