using Domain;

namespace Services.Commands
{
	/// <summary>
	/// Shows another player's profile (the user the server loaded) on the PlayerShow screen.
	/// </summary>
	public class LoadFullUserHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "LoadFullUser";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || gs.fact == null || res == null || !res.Ok)
			{
				return false;
			}
			DataUserFull full = res.Data as DataUserFull;
			if (full == null || full.Data == null)
			{
				return false;
			}
			gs.fact.GetInstance<IScreenService>().ShowScreen(gs, "PlayerShow", true, full);
			return true;
		}
	}
}
