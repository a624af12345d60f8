using System.Collections.Generic;
using Domain;
using Domain.Rpg;

/// <summary>
/// Fills the world's terrain patch records from the zone map: the zones each patch shows (in
/// the order they first appear) and the zone id of each of its 129 x 129 cells, kept [x, z] like
/// the object grid.
/// </summary>
public class SetupTerrainPatchesZoneGen : IZoneGenerator
{
	public SetupTerrainPatchesZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zd.world == null || gs.zd.worldZoneIds == null || gs.zd.terrainPatches == null)
		{
			return;
		}
		int size = TerrainController.HeightmapResBase;
		for (int gx = 0; gx < gs.zd.TerrainGridSize; gx++)
		{
			for (int gy = 0; gy < gs.zd.TerrainGridSize; gy++)
			{
				TerrainPatchData patch = gs.zd.terrainPatches[gx, gy];
				if (patch == null)
				{
					patch = new TerrainPatchData();
					gs.zd.terrainPatches[gx, gy] = patch;
				}
				patch.WorldId = gs.zd.world.Id;
				patch.X = gx;
				patch.Y = gy;
				patch.zoneIds = new int[size, size];
				patch.ZoneIdList = new List<NameValue>();

				// Patch rows follow the patch's Y (the heightmap's first axis) and columns its X.
				for (int i = 0; i < size; i++)
				{
					int z = gy * (size - 1) + i;
					for (int j = 0; j < size; j++)
					{
						int x = gx * (size - 1) + j;
						if (z >= gs.zd.worldZoneIds.GetLength(0) || x >= gs.zd.worldZoneIds.GetLength(1))
						{
							continue;
						}
						int zoneId = gs.zd.worldZoneIds[z, x];
						patch.zoneIds[j, i] = zoneId;
						AddZone(gs, patch.ZoneIdList, zoneId);
					}
				}
			}
		}
	}

	private void AddZone(GameState gs, List<NameValue> list, int zoneId)
	{
		foreach (NameValue nv in list)
		{
			if (nv.Id == zoneId)
			{
				return;
			}
		}
		Zone zone = gs.zoneList != null ? gs.zoneList.GetZone(zoneId) : null;
		if (zone == null)
		{
			return;
		}
		list.Add(new NameValue() { Id = zone.Id, Name = zone.Name });
	}
}
