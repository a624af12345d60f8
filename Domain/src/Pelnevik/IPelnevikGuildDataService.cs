using System.Collections.Generic;
using Domain.Guilds;

namespace Domain.Pelnevik
{
	/// <summary>
	/// Guild lookups of the animal game, where animals can be guild members too.
	/// </summary>
	public interface IPelnevikGuildDataService
	{
		IList<Guild> GetUserGuilds(GameState gs, long userId);
		IList<Guild> GetAnimalGuilds(GameState gs, long animalId);
		IList<Guild> GetUserAnimalGuilds(GameState gs, long userId);
	}
}
