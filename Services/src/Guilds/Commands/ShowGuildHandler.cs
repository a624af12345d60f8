/*
 * Handles results keyed "ShowGuild", the Name CreateGuildComm puts on its result. When Data is a
 * FullGuild it opens GuildShow with it; otherwise it does nothing and still returns true.
 */
using Domain;

namespace Services.Guilds.Commands
{
	public class ShowGuildHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "ShowGuild";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || gs.fact == null || res == null)
				return false;
			Domain.Guilds.FullGuild fullGuild = res.Data as Domain.Guilds.FullGuild;
			if(fullGuild == null)
			{
				return true;
			}
			IScreenService screenServ = gs.fact.GetInstance<IScreenService>();
			screenServ.ShowScreen(gs, "GuildShow", true, fullGuild);
			return true;
		}
	}
}
