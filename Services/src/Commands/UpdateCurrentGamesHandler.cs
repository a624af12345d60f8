using System.Collections.Generic;
using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The server's list of the player's current games becomes gs.ch.CurrentGames; an open Current
	/// Games screen and the HUD's next-game button show it.
	/// </summary>
	public class UpdateCurrentGamesHandler : BoardGameResultHandler
	{
		public UpdateCurrentGamesHandler() : base("UpdateCurrentGames")
		{
		}

		protected override bool Handle(GameState gs, Result res)
		{
			if (gs.ch == null || !res.Ok)
			{
				return false;
			}
			IList<BaseGameStub> games = res.Data as IList<BaseGameStub>;
			if (games == null)
			{
				return false;
			}
			gs.ch.CurrentGames = games;
			BoardGameResults.RefreshScreen(gs, "CurrentGames", null);
			gs.Dispatch("HUD", new EventData("team", string.Empty));
			return true;
		}
	}
}
