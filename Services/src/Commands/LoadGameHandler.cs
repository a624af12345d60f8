using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The game the server sent is played. When it sent none, the Loading screen goes; a player on
	/// this device has no server, so the game played is shown again as kept on the device.
	/// </summary>
	public class LoadGameHandler : BoardGameResultHandler
	{
		public LoadGameHandler() : base("LoadGame")
		{
		}

		protected override bool Handle(GameState gs, Result res)
		{
			if (BoardGameResults.PlayGameSent(gs, res))
			{
				return true;
			}
			IScreenService screenService = gs.fact.GetInstance<IScreenService>();
			if (screenService != null)
			{
				screenService.RemoveScreen(gs, "Loading");
			}
			if (gs.user != null && gs.user.Id == ClientCommandService.LocalUserId)
			{
				IGameService gameService = gs.fact.GetInstance<IGameService>();
				BaseGame kept = gs.game != null ? gameService.LoadGame(gs, gs.game.Id) : null;
				if (kept != null)
				{
					gameService.ClearGameImages(gs);
					gs.game = kept;
					gameService.ShowGame(gs, kept);
				}
				return false;
			}
			BoardGameResults.ShowRefusal(gs, res, "The game could not be loaded.");
			return false;
		}
	}
}
