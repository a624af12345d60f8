/*
 * Loads and saves the completed quest list through the state's repository. The character's id is
 * the list's key, and a missing state, repository or id gives null or false.
 */
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Completed quests are stored in the state's repository under the character's id.
	/// </summary>
	public class QuestService : IQuestService, IService
	{
		public virtual CompletedQuestList LoadCompletedQuests(GameState gs, string charId)
		{
			if (gs == null || gs.repoFact == null || string.IsNullOrEmpty(charId))
			{
				return null;
			}
			IRepository<CompletedQuestList> repo = gs.repoFact.Find<CompletedQuestList>();
			return repo != null ? repo.Load(charId) : null;
		}

		public virtual bool SaveCompletedQuests(GameState gs, CompletedQuestList quests)
		{
			if (gs == null || gs.repoFact == null || quests == null || string.IsNullOrEmpty(quests.Id))
			{
				return false;
			}
			IRepository<CompletedQuestList> repo = gs.repoFact.Find<CompletedQuestList>();
			// The list is saved under its own Id, which must already be set.
			return repo != null && repo.Save(quests);
		}
	}
}
