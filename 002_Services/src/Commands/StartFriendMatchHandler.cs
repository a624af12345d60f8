using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The request to the friend was sent, or the player is told why not.
	/// </summary>
	public class StartFriendMatchHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "StartFriendMatch";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || gs.fact == null || res == null)
			{
				return false;
			}
			if (!res.Ok || !(res.Data is GameRequest))
			{
				BoardGameResults.ShowRefusal(gs, res, "The request could not be sent.");
				return false;
			}
			gs.Message("Your request was sent.");
			return true;
		}
	}
}
