using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The request to the friend was sent, or the player is told why not.
	/// </summary>
	public class StartFriendMatchHandler : BoardGameResultHandler
	{
		public StartFriendMatchHandler() : base("StartFriendMatch")
		{
		}

		protected override bool Handle(GameState gs, Result res)
		{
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
