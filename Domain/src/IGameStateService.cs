namespace Domain
{
	/// <summary>
	/// Loads and saves the data of one user with a game state, for the game and for the editor.
	/// </summary>
	public interface IGameStateService
	{
		void ClearEditorUserData(EditorGameState gs);
		void DeleteEditorUserData(EditorGameState gs, IUserStub stub);
		void LoadEditorUserData(EditorGameState gs, string userId);
		void SaveEditorUserData(EditorGameState gs);
		void SaveUserData(GameState gs);
	}
}
