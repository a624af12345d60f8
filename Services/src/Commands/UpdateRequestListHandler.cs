using System.Collections.Generic;
using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The server's list of the game requests the player sent or got becomes gs.ch.Requests; open
	/// Game Requests and Friends screens show it, on the page they were on.
	/// </summary>
	public class UpdateRequestListHandler : BoardGameResultHandler
	{
		public UpdateRequestListHandler() : base("UpdateRequestList")
		{
		}

		protected override bool Handle(GameState gs, Result res)
		{
			if (gs.ch == null || !res.Ok)
			{
				return false;
			}
			IList<GameRequest> requests = res.Data as IList<GameRequest>;
			if (requests == null)
			{
				return false;
			}
			gs.ch.Requests = requests;
			BoardGameResults.RefreshScreen(gs, "GameRequests", "StartMatch");
			BoardGameResults.RefreshScreen(gs, "Friends", "StartMatch");
			return true;
		}
	}
}
