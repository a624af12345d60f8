using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The game the accepted request started is played.
	/// </summary>
	public class AcceptFriendMatchHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "AcceptFriendMatch";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || gs.fact == null || res == null)
			{
				return false;
			}
			BaseGame game = res.Data as BaseGame;
			if (!res.Ok || game == null)
			{
				BoardGameResults.ShowRefusal(gs, res, "The game could not be started.");
				return false;
			}
			BoardGameResults.PlayGame(gs, game);
			return true;
		}
	}
}
