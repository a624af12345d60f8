using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// Loads, prepares and saves a game's static data. The bool of GetGameData and SetupAfterLoad
	/// chooses the data editor's preparation instead of the game's.
	/// </summary>
	public interface IGameDataService
	{
		/// <summary>
		/// The game's data file, shipped with the program, prepared for use.
		/// </summary>
		GameData GetGameData(IObjectFactory fact, IRepositoryFactory repoFact, IGameSettings settings, bool forEditor);

		/// <summary>
		/// The copy last saved to the repository with SaveGameData, as stored; null if none.
		/// </summary>
		GameData LoadGameData(IRepositoryFactory repoFact, IGameSettings settings);

		bool SaveGameData(GameData data, IRepositoryFactory repoFact, IGameSettings settings);

		void SetupAfterLoad(GameData data, IObjectFactory fact, IGameSettings settings, IRepositoryFactory repoFact, bool forEditor);
		void SetupForGame(GameData data, IObjectFactory fact, IGameSettings settings, IRepositoryFactory repoFact);
		void SetupForEditor(GameData data, IObjectFactory fact, IGameSettings settings, IRepositoryFactory repoFact);

		/// <summary>
		/// Names of data fields the editor does not show.
		/// </summary>
		IList<string> GetEditorIgnoreFields();

		void UpdateDataBeforeSave(GameData data);

		/// <summary>
		/// Reloads gs.data from the data file.
		/// </summary>
		void FullRefreshGameData(GameState gs);
	}
}
