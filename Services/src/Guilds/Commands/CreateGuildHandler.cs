/*
 * Handles results keyed "CreateGuild". Any non-empty message is written to ErrorText on the
 * GuildCreate screen, and the method returns false only when the state, factory or result is null.
 */
using System;
using Domain;

namespace Services.Guilds.Commands
{
	public class CreateGuildHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey() {
			return "CreateGuild";
		}

		public bool HandleResult(GameState gs, Result res) {
			if(gs == null || gs.fact == null || res == null)
				return false;
			IScreenService screenServ = gs.fact.GetInstance<IScreenService>();
			Domain.Guilds.Guild guild = res.Data as Domain.Guilds.Guild;
			if(!String.IsNullOrEmpty(res.Msg))
			{
				screenServ.SetText(gs, "GuildCreate", "ErrorText", res.Msg);
			}
			return true;
		}
	}
}
