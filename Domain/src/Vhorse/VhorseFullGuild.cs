using System.Collections.Generic;
using Domain.Guilds;

namespace Domain.Vhorse
{
	/// <summary>
	/// A club with its animal members as well as its players.
	/// </summary>
	public class VhorseFullGuild : FullGuild
	{
		public IList<VhorseGuildAnimal> Animals { get; set; }
	}
}
