using System;
using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// One zone of a world: bounds in world heightmap cells, its zone type, seed and the per-zone
	/// scales the zone generators multiply with those of the zone type.
	/// </summary>
	public class Zone
	{
		public int Id { get; set; }
		public int WorldId { get; set; }
		public string Name { get; set; }
		public int ZoneTypeId { get; set; }
		/// <summary>
		/// Zone type the zone has turned into through the world simulation; 0 when unchanged.
		/// </summary>
		public int CurrentZoneTypeId { get; set; }
		public int Seed { get; set; }
		public int HeightMapSize { get; set; }

		public int XMin { get; set; }
		public int YMin { get; set; }
		public int XMax { get; set; }
		public int YMax { get; set; }

		public float BaseHillScale { get; set; }
		public float HillAmplitudeScale { get; set; }
		public float HillFrequencyScale { get; set; }
		public float TreeDensity { get; set; }
		public float TreePerlinFrequencyScale { get; set; }
		public float BushDensity { get; set; }
		public float BushPerlinFrequencyScale { get; set; }
		public float RockDensity { get; set; }
		/// <summary>
		/// How many monsters the zone holds compared with its usual number; kills lower it and the
		/// world simulation lets it grow back to 1.
		/// </summary>
		public float MonsterDensity { get; set; }
		public float RoadBorderDirtScale { get; set; }
		public float RoadDipScale { get; set; }
		public float WaterHeightOffset { get; set; }

		public List<Location> Locations { get; set; }
		public List<ZoneExit> ZoneExits { get; set; }
		public List<WallSegment> WallSegments { get; set; }
		public List<ZoneOverride> Overrides { get; set; }
		public List<ZoneTreeType> TreeTypes { get; set; }
		public List<ZoneRockType> RockTypes { get; set; }

		public Zone()
		{
			BaseHillScale = 1;
			HillAmplitudeScale = 1;
			HillFrequencyScale = 1;
			TreeDensity = 1;
			TreePerlinFrequencyScale = 1;
			BushDensity = 1;
			BushPerlinFrequencyScale = 1;
			RockDensity = 1;
			MonsterDensity = 1;
			RoadBorderDirtScale = 1;
			RoadDipScale = 1;
			Locations = new List<Location>();
			ZoneExits = new List<ZoneExit>();
			WallSegments = new List<WallSegment>();
			TreeTypes = new List<ZoneTreeType>();
			RockTypes = new List<ZoneRockType>();
		}
	}
}
