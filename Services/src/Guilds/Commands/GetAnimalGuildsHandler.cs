/*
 * Handles "GetAnimalGuilds" results by opening the GuildList screen with the result's guild list.
 * It passes null when Data isn't an IList of Guild, and a null state, factory or result returns
 * false.
 */
using System.Collections.Generic;
using Domain;

namespace Services.Guilds.Commands
{
	public class GetAnimalGuildsHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "GetAnimalGuilds";
		}

		public bool HandleResult(GameState gs, Result res) {
			if(gs == null || gs.fact == null || res == null)
				return false;
			IList<Domain.Guilds.Guild> guilds = res.Data as IList<Domain.Guilds.Guild>;
			IScreenService screenServ = gs.fact.GetInstance<IScreenService>();
			screenServ.ShowScreen(gs, "GuildList", true, guilds);
			return true;
		}
	}
}
