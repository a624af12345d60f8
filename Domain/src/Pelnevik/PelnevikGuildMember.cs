/*
 * Guild member subclass with no fields or methods of its own.
 */
using Domain.Guilds;

namespace Domain.Pelnevik
{
	public class PelnevikGuildMember : GuildMember
	{
	}
}
