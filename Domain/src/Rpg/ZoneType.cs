/*
 * Holds one kind of zone as plain data: texture ids for the splat layers, factors for terrain
 * shape, roads, water and plant density, a fog colour, and the tree and rock types it grows. The
 * constructor leaves a new type in a neutral state.
 */
using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// A kind of zone (grassland, forest, town...): textures, terrain shape, density of trees and
	/// rocks, and the trees and rocks that grow there. Zones multiply these with their own scales.
	/// </summary>
	public class ZoneType
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public bool IsCivilized { get; set; }

		/// <summary>
		/// These six ids fill splat layers 0 to 5 in this order: base, dirt, road, rock, sand,
		/// blue.
		/// </summary>
		public int BaseTextureTypeId { get; set; }
		public int DirtTextureTypeId { get; set; }
		public int RoadTextureTypeId { get; set; }
		public int RockTextureTypeId { get; set; }
		public int SandTextureTypeId { get; set; }
		public int BlueTextureTypeId { get; set; }

		public float BaseHillScale { get; set; }
		public float HillAmplitudeScale { get; set; }
		public float HillFrequencyScale { get; set; }
		public float LowerAreaFrequencyScale { get; set; }
		public float TerrainDetailSpikinessMult { get; set; }
		public float RoadAffectedByDetailsPercent { get; set; }
		public float RoadBorderDirtScale { get; set; }
		public float RoadDipScale { get; set; }
		public float WaterHeightOffset { get; set; }
		public float TreeDensity { get; set; }
		public float TreePerlinFrequencyScale { get; set; }
		public float RockDensity { get; set; }

		public MyColorF FogColor { get; set; }

		public List<ZoneTreeType> TreeTypes { get; set; }
		public List<ZoneRockType> RockTypes { get; set; }

		public ZoneType()
		{
			// Each factor starts at 1, which leaves a value unchanged when multiplied.
			// RoadAffectedByDetailsPercent and WaterHeightOffset stay 0.
			BaseHillScale = 1;
			HillAmplitudeScale = 1;
			HillFrequencyScale = 1;
			LowerAreaFrequencyScale = 1;
			TerrainDetailSpikinessMult = 1;
			RoadBorderDirtScale = 1;
			RoadDipScale = 1;
			TreeDensity = 1;
			TreePerlinFrequencyScale = 1;
			RockDensity = 1;
			// The lists start empty rather than null, so callers can loop over them without a null
			// check.
			TreeTypes = new List<ZoneTreeType>();
			RockTypes = new List<ZoneRockType>();
		}
	}
}
