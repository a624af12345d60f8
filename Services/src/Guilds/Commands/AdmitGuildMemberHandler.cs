/*
 * Handles results keyed "AdmitGuildMember", the Name GuildService sets on a successful admission.
 * Any non-empty message is shown in ErrorText on the GuildApplications screen; a null state,
 * factory or result returns false.
 */
using System;
using Domain;

namespace Services.Guilds.Commands
{
	public class AdmitGuildMemberHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "AdmitGuildMember";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || gs.fact == null || res == null)
				return false;
			IScreenService screenServ = gs.fact.GetInstance<IScreenService>();
			Domain.Guilds.GuildMember guild = res.Data as Domain.Guilds.GuildMember;
			if(!String.IsNullOrEmpty(res.Msg))
			{
				screenServ.SetText(gs, "GuildApplications", "ErrorText", res.Msg);
			}
			return true;
		}
	}
}
