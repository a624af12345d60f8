using System;
using Domain;

namespace Services.Commands
{
	/// <summary>
	/// What the board game's result handlers share: playing a game the server sent, keeping a
	/// game's entry in the list of current games, and telling the player why the server refused.
	/// </summary>
	public static class BoardGameResults
	{
		/// <summary>
		/// The game becomes the one played and is kept on this device; the screens close on it.
		/// </summary>
		public static void PlayGame(GameState gs, BaseGame game)
		{
			IGameService gameService = gs.fact.GetInstance<IGameService>();
			gameService.ClearGameImages(gs);
			gs.game = game;
			gameService.SaveGame(gs, game, false);
			IScreenService screenService = gs.fact.GetInstance<IScreenService>();
			if (screenService != null)
			{
				screenService.RemoveAllScreens(gs);
			}
			gameService.ShowGame(gs, game);
			SetStub(gs, game.CreateStub());
		}

		/// <summary>
		/// Plays the game the result carries when the server sent one; whether it did.
		/// </summary>
		public static bool PlayGameSent(GameState gs, Result res)
		{
			BaseGame game = res.Data as BaseGame;
			if (!res.Ok || game == null)
			{
				return false;
			}
			PlayGame(gs, game);
			return true;
		}

		/// <summary>
		/// Puts the entry in place of the one with its id, or adds it; an open Current Games screen
		/// shows the list again.
		/// </summary>
		public static void SetStub(GameState gs, BaseGameStub stub)
		{
			if (gs.ch == null || stub == null || String.IsNullOrEmpty(stub.Id))
			{
				return;
			}
			bool found = false;
			for (int i = 0; i < gs.ch.CurrentGames.Count; i++)
			{
				if (gs.ch.CurrentGames[i] != null && gs.ch.CurrentGames[i].Id == stub.Id)
				{
					gs.ch.CurrentGames[i] = stub;
					found = true;
				}
			}
			if (!found)
			{
				gs.ch.CurrentGames.Add(stub);
			}
			RefreshScreen(gs, "CurrentGames", null);
			gs.Dispatch("HUD", new EventData("team", string.Empty));
		}

		public static void RefreshScreen(GameState gs, string screenName, object data)
		{
			IScreenService screenService = gs.fact.GetInstance<IScreenService>();
			if (screenService != null && screenService.IsOpen(gs, screenName))
			{
				screenService.ShowScreenData(gs, screenName, data);
			}
		}

		public static void ShowRefusal(GameState gs, Result res, string fallback)
		{
			gs.Message(res != null && !String.IsNullOrEmpty(res.Msg) ? res.Msg : fallback);
		}
	}
}
