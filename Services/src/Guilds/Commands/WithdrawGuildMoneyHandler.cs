/*
 * Handles "WithdrawGuildMoney" results by copying any non-empty message into ErrorText on the
 * GuildShow screen. It returns false only for a null state, factory or result.
 */
using System;
using Domain;

namespace Services.Guilds.Commands
{
	public class WithdrawGuildMoneyHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "WithdrawGuildMoney";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || gs.fact == null || res == null)
				return false;
			IScreenService screenServ = gs.fact.GetInstance<IScreenService>();
			if(!String.IsNullOrEmpty(res.Msg))
			{
				screenServ.SetText(gs, "GuildShow", "ErrorText", res.Msg);
			}
			return true;
		}
	}
}
