using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// A character that walks the world: where it is (world, zone, entrance) and its data as a
	/// monster in the zone.
	/// </summary>
	public class RpgCharacter : Character, IMonster
	{
		public int WorldId { get; set; }
		public int ZoneId { get; set; }
		/// <summary>
		/// The last ordinary zone (id below 2000) the character was in.
		/// </summary>
		public int RegularZoneId { get; set; }
		public string ZoneEntrance { get; set; }
		public string EnterZoneData { get; set; }

		public int MonsterTypeId { get; set; }
		public int FactionId { get; set; }
		public float MoveSpeed { get; set; }
		public List<MonsterStat> Stats { get; set; }
		public Inventory Inventory { get; set; }

		private IWorldMonster _worldMonster;

		public RpgCharacter()
		{
			Stats = MonsterStat.CreateStartStats();
			Inventory = new Inventory();
		}

		/// <summary>
		/// The items the character carries and wears.
		/// </summary>
		public Inventory GetItems()
		{
			if (Inventory == null)
			{
				Inventory = new Inventory();
			}
			return Inventory;
		}

		/// <summary>
		/// Queues a command for the character (see Character.UpdateCommands), with its data and
		/// variables.
		/// </summary>
		public void AddUpdateCommand(string name, object data, Dictionary<string, string> vars = null)
		{
			if (string.IsNullOrEmpty(name))
			{
				return;
			}
			Command comm = new Command();
			comm.Name = name;
			comm.Data = data;
			if (vars != null)
			{
				foreach (KeyValuePair<string, string> kv in vars)
				{
					comm.SetVar(kv.Key, kv.Value);
				}
			}
			if (UpdateCommands == null)
			{
				UpdateCommands = new List<Command>();
			}
			UpdateCommands.Add(comm);
		}

		public long GetStat(int statGroup, int statId)
		{
			return MonsterStat.GetValue(Stats, statGroup, statId);
		}

		public void SetStat(int statGroup, int statId, long val)
		{
			if (Stats == null)
			{
				Stats = new List<MonsterStat>();
			}
			MonsterStat.SetValue(Stats, statGroup, statId, val);
		}

		public void SetWorldMonster(IWorldMonster wm)
		{
			_worldMonster = wm;
		}

		public IWorldMonster GetWorldMonster()
		{
			return _worldMonster;
		}
	}
}
