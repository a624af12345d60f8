using System;

namespace Domain.Rpg
{
	/// <summary>
	/// Something a player did that changes the world over time, e.g. killing monsters or gathering
	/// plants in a zone (see WorldSimActionType). EntityId is the monster or tree type concerned.
	/// </summary>
	public class WorldSimAction
	{
		public string Id { get; set; }
		public int ActionTypeId { get; set; }
		public int WorldId { get; set; }
		public int ZoneId { get; set; }
		public int EntityId { get; set; }
		public int Quantity { get; set; }
		public string CharId { get; set; }
		public DateTime CreateTime { get; set; }

		public WorldSimAction()
		{
			Quantity = 1;
			CreateTime = DateTime.UtcNow;
		}
	}

	public enum WorldSimActionType
	{
		None = 0,
		KillMonster = 1,
		GatherPlant = 2,
		CutTree = 3,
	}
}
