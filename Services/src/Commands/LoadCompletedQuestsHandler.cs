using Domain;
using Domain.Rpg;

namespace Services.Commands
{
	/// <summary>
	/// The completed quests of the character being played become gs.quests.
	/// </summary>
	public class LoadCompletedQuestsHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "LoadCompletedQuests";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || gs.ch == null || res == null || !res.Ok)
			{
				return false;
			}
			CompletedQuestList quests = res.Data as CompletedQuestList;
			if (quests == null || quests.Id != gs.ch.Id)
			{
				return false;
			}
			gs.quests = quests;
			return true;
		}
	}
}
