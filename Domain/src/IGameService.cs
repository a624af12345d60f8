using System.Collections.Generic;

namespace Domain
{
	public interface IGameService
	{
		BaseGame LoadGame(GameState gs, string gameId);
		bool SaveGame(GameState gs, BaseGame game, bool saveNow);
		void ShowGame(GameState gs, BaseGame game);
		void ClearGameImages(GameState gs);

		/// <summary>
		/// Whether the game waits for a move by this player; with showMessage the player is told
		/// when it does not.
		/// </summary>
		bool IsMyTurn(GameState gs, BaseGame game, bool showMessage);

		/// <summary>
		/// Whether the user plays one of the game's teams.
		/// </summary>
		bool IsValidUserId(GameState gs, BaseGameStub game, string userId);

		/// <summary>
		/// The skins the character may pick for a team.
		/// </summary>
		IList<Skin> GetSkinList(GameState gs, BaseGame game, Character ch);

		void SetSkinId(GameState gs, BaseGame game, int skinId, int teamId);
	}
}
