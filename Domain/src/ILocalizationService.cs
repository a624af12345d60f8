/*
 * Translation contract: setup from GameData for editor or game, plus full and simple translation.
 */
namespace Domain
{
	public interface ILocalizationService
	{
		void SetupForEditor(GameData data);
		void SetupForGame(GameData data);
		string FullTranslate(GameState gs, string text, params string[] args);
		string SimpleTranslate(GameState gs, string txt);
	}
}
