using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The game the accepted request started is played.
	/// </summary>
	public class AcceptFriendMatchHandler : BoardGameResultHandler
	{
		public AcceptFriendMatchHandler() : base("AcceptFriendMatch")
		{
		}

		protected override bool Handle(GameState gs, Result res)
		{
			if (BoardGameResults.PlayGameSent(gs, res))
			{
				return true;
			}
			BoardGameResults.ShowRefusal(gs, res, "The game could not be started.");
			return false;
		}
	}
}
