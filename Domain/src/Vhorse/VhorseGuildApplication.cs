using Domain.Guilds;

namespace Domain.Vhorse
{
	/// <summary>
	/// An application to a club, made for an animal when AnimalId is set.
	/// </summary>
	public class VhorseGuildApplication : GuildApplication
	{
		public long AnimalId { get; set; }
		public string Name { get; set; }
	}
}
