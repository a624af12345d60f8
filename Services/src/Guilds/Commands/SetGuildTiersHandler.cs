/*
 * Handles "SetGuildTiers" results by writing any non-empty message into ErrorText on the GuildShow
 * screen. It returns false only when the state, factory or result is null.
 */
using System;
using Domain;

namespace Services.Guilds.Commands
{
	public class SetGuildTiersHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "SetGuildTiers";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || gs.fact == null || res == null)
				return false;
			IScreenService screenServ = gs.fact.GetInstance<IScreenService>();
			Domain.Guilds.Guild guild = res.Data as Domain.Guilds.Guild;
			if(!String.IsNullOrEmpty(res.Msg))
			{
				screenServ.SetText(gs, "GuildShow", "ErrorText", res.Msg);
			}
			return true;
		}
	}
}
