using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// The actions already applied to one zone, saved under Id ("WorldSimActions" + world + "_" +
	/// zone). IsDirty marks a list with actions not saved yet.
	/// </summary>
	public class WorldSimActionList
	{
		public string Id { get; set; }
		public int WorldId { get; set; }
		public int ZoneId { get; set; }
		public bool IsDirty { get; set; }
		public List<WorldSimAction> Actions { get; set; }

		public WorldSimActionList()
		{
			Actions = new List<WorldSimAction>();
		}

		public static string GetKey(int worldId, int zoneId)
		{
			return "WorldSimActions" + worldId + "_" + zoneId;
		}
	}
}
