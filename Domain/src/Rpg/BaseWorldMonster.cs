/*
 * World-side monster holding its data object, world object and generation data, with an update
 * flag.
 */
namespace Domain.Rpg
{
	/// <summary>
	/// Server side world monster: its WorldObject is a StubWorldObject holding position and speed.
	/// </summary>
	public class BaseWorldMonster : IWorldMonster
	{
		public IMonster DataObject { get; set; }
		public object WorldObject { get; set; }
		public MonsterGenData GenData { get; set; }
		public bool Updating { get; set; }

		public string GetName(GameState gs)
		{
			if (DataObject == null)
			{
				return "";
			}
			// The name falls back from the data object's own name to its monster type's name in
			// gs.data, then to empty.
			if (!string.IsNullOrEmpty(DataObject.Name))
			{
				return DataObject.Name;
			}
			if (gs != null && gs.data != null)
			{
				MonsterType mtype = gs.data.Get<MonsterType>(DataObject.MonsterTypeId);
				if (mtype != null && mtype.Name != null)
				{
					return mtype.Name;
				}
			}
			return "";
		}

		public void StartUpdates(GameState gs)
		{
			// Only the flag changes; gs is not used.
			Updating = true;
		}

		public void StopUpdates(GameState gs)
		{
			Updating = false;
		}
	}
}
