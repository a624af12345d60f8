/*
 * Handles results keyed "RemoveGuildMember", the Name GuildService sets after a removal. Any
 * non-empty message is shown in ErrorText on the GuildMembers screen; a null state, factory or
 * result returns false.
 */
using System;
using Domain;

namespace Services.Guilds.Commands
{
	public class RemoveGuildMemberHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "RemoveGuildMember";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || gs.fact == null || res == null)
				return false;
			IScreenService screenServ = gs.fact.GetInstance<IScreenService>();
			Domain.Guilds.GuildMember guild = res.Data as Domain.Guilds.GuildMember;
			if(!String.IsNullOrEmpty(res.Msg))
			{
				screenServ.SetText(gs, "GuildMembers", "ErrorText", res.Msg);
			}
			return true;
		}
	}
}
