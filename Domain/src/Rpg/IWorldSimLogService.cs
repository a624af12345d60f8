using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// Logs player actions for the world simulation and hands the logged ones to it.
	/// </summary>
	public interface IWorldSimLogService
	{
		void AddNewAction(GameState gs, WorldSimAction action);
		void AddNewActions(GameState gs, IList<WorldSimAction> list);
		IList<WorldSimAction> GetNewActions(GameState gs);
	}
}
