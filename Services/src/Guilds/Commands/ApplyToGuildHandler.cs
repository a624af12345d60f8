/*
 * Handles results keyed "ApplyToGuild", the Name GuildService gives a saved application. Any
 * non-empty message is shown in ErrorText on the GuildShow screen; a null state, factory or result
 * returns false.
 */
using System;
using Domain;

namespace Services.Guilds.Commands
{
	public class ApplyToGuildHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "ApplyToGuild";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || gs.fact == null || res == null)
				return false;
			IScreenService screenServ = gs.fact.GetInstance<IScreenService>();
			Domain.Guilds.GuildApplication guild = res.Data as Domain.Guilds.GuildApplication;
			if(!String.IsNullOrEmpty(res.Msg))
			{
				screenServ.SetText(gs, "GuildShow", "ErrorText", res.Msg);
			}
			return true;
		}
	}
}
