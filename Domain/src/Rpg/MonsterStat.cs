using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// One stat value of a monster or character, by group and stat id: group 1 holds current and
	/// maximum life (ids 1 and 2), group 2 current and maximum mana.
	/// </summary>
	public class MonsterStat
	{
		public const int StartLife = 100;
		public const int StartMana = 100;

		public int GroupId { get; set; }
		public int StatId { get; set; }
		public long Value { get; set; }

		public static long GetValue(IList<MonsterStat> stats, int groupId, int statId)
		{
			if (stats == null)
			{
				return 0;
			}
			foreach (MonsterStat s in stats)
			{
				if (s != null && s.GroupId == groupId && s.StatId == statId)
				{
					return s.Value;
				}
			}
			return 0;
		}

		public static void SetValue(IList<MonsterStat> stats, int groupId, int statId, long val)
		{
			if (stats == null)
			{
				return;
			}
			foreach (MonsterStat s in stats)
			{
				if (s != null && s.GroupId == groupId && s.StatId == statId)
				{
					s.Value = val;
					return;
				}
			}
			stats.Add(new MonsterStat() { GroupId = groupId, StatId = statId, Value = val });
		}

		/// <summary>
		/// Full life and mana for a new monster or character.
		/// </summary>
		public static List<MonsterStat> CreateStartStats()
		{
			List<MonsterStat> list = new List<MonsterStat>();
			SetValue(list, (int)CStatGroupEnum.Primary, (int)CPrimaryStatEnum.Life, StartLife);
			SetValue(list, (int)CStatGroupEnum.Primary, (int)CPrimaryStatEnum.MaxLife, StartLife);
			SetValue(list, (int)CStatGroupEnum.Mana, (int)CPrimaryStatEnum.Life, StartMana);
			SetValue(list, (int)CStatGroupEnum.Mana, (int)CPrimaryStatEnum.MaxLife, StartMana);
			return list;
		}
	}
}
