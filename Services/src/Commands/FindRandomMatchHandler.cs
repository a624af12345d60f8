using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The server found an opponent and sent the new game, which is played; or it keeps the
	/// player's request until another player looks for a game.
	/// </summary>
	public class FindRandomMatchHandler : BoardGameResultHandler
	{
		public FindRandomMatchHandler() : base("FindRandomMatch")
		{
		}

		protected override bool Handle(GameState gs, Result res)
		{
			if (BoardGameResults.PlayGameSent(gs, res))
			{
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
