using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// One 129 x 129 terrain patch of a zone or world, at grid cell (X, Y): the zones it shows
	/// (four splat layers each, in list order), the zone id and object code of every sample, and
	/// whether its splatmaps have been written. Generated worlds keep patches as files.
	/// </summary>
	public class TerrainPatchData
	{
		public int WorldId { get; set; }
		public int X { get; set; }
		public int Y { get; set; }
		public List<NameValue> ZoneIdList { get; set; }
		public int[,] zoneIds { get; set; }
		public int[,] worldObjects { get; set; }
		public bool HaveSetAlphamaps { get; set; }

		public static string GetFilename(GameState gs, int worldId, int x, int y)
		{
			return "TerrainPatch" + worldId + "_" + x + "_" + y + ".bytes";
		}
	}
}
