using System;
using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// A whole world: its zones (as stubs with bounds) and factions. Saved as "World" + Id.
	/// </summary>
	public class World : WorldStub
	{
		/// <summary>
		/// Heightmap cells per terrain block side, without the shared edge row.
		/// </summary>
		public const int TerrainBlockCells = 128;

		public DateTime LastSaveTime { get; set; }
		public int ZoneBlockSize { get; set; }
		public List<ZoneStub> Zones { get; set; }
		public List<Faction> Factions { get; set; }

		public World()
		{
			Zones = new List<ZoneStub>();
			Factions = new List<Faction>();
		}

		public ZoneStub GetZoneStub(int zoneId)
		{
			if (Zones == null)
			{
				return null;
			}
			foreach (ZoneStub stub in Zones)
			{
				if (stub != null && stub.ZoneId == zoneId)
				{
					return stub;
				}
			}
			return null;
		}

		public Faction GetFaction(int factionId)
		{
			if (Factions == null)
			{
				return null;
			}
			foreach (Faction f in Factions)
			{
				if (f != null && f.Id == factionId)
				{
					return f;
				}
			}
			return null;
		}

		/// <summary>
		/// Heightmap samples on one side of the whole world: blocks share their edge row, so 4
		/// blocks give 4*128+1 = 513.
		/// </summary>
		public int GetWorldSize(GameState gs)
		{
			return TerrainBlockCount * TerrainBlockCells + 1;
		}
	}
}
