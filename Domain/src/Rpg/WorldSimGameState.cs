using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// The state the world simulation runs on: every world with its zones, and the applied
	/// actions per zone (keyed by WorldSimActionList.GetKey).
	/// </summary>
	public class WorldSimGameState : GameState
	{
		public List<FullWorld> worlds;
		public Dictionary<string, WorldSimActionList> actions;
	}
}
