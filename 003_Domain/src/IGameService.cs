namespace Domain
{
	public interface IGameService
	{
		BaseGame LoadGame(GameState gs, string gameId);
		bool SaveGame(GameState gs, BaseGame game, bool saveNow);
		void ShowGame(GameState gs, BaseGame game);
		void ClearGameImages(GameState gs);
	}
}
