using System;
using Domain;

namespace Services.Commands
{
	/// <summary>
	/// Takes the count of login days in a row that the server reckoned.
	/// </summary>
	public class CheckDailyBonusHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "CheckDailyBonus";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || gs.user == null || res == null || !res.Ok || res.Data == null)
			{
				return false;
			}
			gs.user.DailyBonusDays = Convert.ToInt32(res.Data);
			return true;
		}
	}
}
