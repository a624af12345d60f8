using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The server found an opponent and sent the new game, which is played; or it keeps the
	/// player's request until another player looks for a game.
	/// </summary>
	public class FindRandomMatchHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "FindRandomMatch";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || gs.fact == null || res == null)
			{
				return false;
			}
			BaseGame game = res.Data as BaseGame;
			if (res.Ok && game != null)
			{
				BoardGameResults.PlayGame(gs, game);
				return true;
			}
			if (res.Ok && res.Data is GameRequest)
			{
				gs.Message("Waiting for another player: the game starts when someone else looks for one.");
				return true;
			}
			BoardGameResults.ShowRefusal(gs, res, "No game could be found.");
			return false;
		}
	}
}
