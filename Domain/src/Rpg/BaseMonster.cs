/*
 * Monster data with a list of stat values and a link to its world monster, the reverse of
 * BaseWorldMonster.DataObject; each side is set on its own.
 */
using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// A generated monster's data.
	/// </summary>
	public class BaseMonster : IMonster
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public int MonsterTypeId { get; set; }
		public int FactionId { get; set; }
		public float MoveSpeed { get; set; }
		public int Level { get; set; }
		public List<MonsterStat> Stats { get; set; }

		private IWorldMonster _worldMonster;

		public BaseMonster()
		{
			Stats = MonsterStat.CreateStartStats();
		}

		public long GetStat(int statGroup, int statId)
		{
			return MonsterStat.GetValue(Stats, statGroup, statId);
		}

		public void SetStat(int statGroup, int statId, long val)
		{
			// The Stats setter can leave null, so the list is recreated before writing.
			if (Stats == null)
			{
				Stats = new List<MonsterStat>();
			}
			MonsterStat.SetValue(Stats, statGroup, statId, val);
		}

		public void SetWorldMonster(IWorldMonster wm)
		{
			// Only SetWorldMonster sets this private link.
			_worldMonster = wm;
		}

		public IWorldMonster GetWorldMonster()
		{
			return _worldMonster;
		}
	}
}
