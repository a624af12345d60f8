namespace Domain.Rpg
{
	/// <summary>
	/// Keeps a character's completed quests in the state's repository.
	/// </summary>
	public interface IQuestService
	{
		/// <summary>
		/// The character's completed quests, or null when none are stored.
		/// </summary>
		CompletedQuestList LoadCompletedQuests(GameState gs, string charId);
		bool SaveCompletedQuests(GameState gs, CompletedQuestList quests);
	}
}
