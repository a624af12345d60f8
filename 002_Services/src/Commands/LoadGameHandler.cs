using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The game the server sent is played. When it sent none, the Loading screen goes; a player on
	/// this device has no server, so the game played is shown again as kept on the device.
	/// </summary>
	public class LoadGameHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "LoadGame";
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
