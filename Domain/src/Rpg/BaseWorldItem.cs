namespace Domain.Rpg
{
	/// <summary>
	/// Server side world item: its WorldObject is a StubWorldObject holding its position.
	/// </summary>
	public class BaseWorldItem : IWorldItem
	{
		public Item DataObject { get; set; }
		public object WorldObject { get; set; }
		public ItemWorldGenData GenData { get; set; }
		public bool Updating { get; set; }

		public void StartUpdates(GameState gs)
		{
			Updating = true;
		}

		public void StopUpdates(GameState gs)
		{
			Updating = false;
		}
	}
}
