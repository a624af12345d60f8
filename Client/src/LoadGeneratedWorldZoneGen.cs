using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using UnityEngine;

/// <summary>
/// Loads terrain patches of a generated world from the files SaveGeneratedWorldZoneGen wrote:
/// heights, the four splat layers of each cell's zone, zone ids and world objects. The terrain
/// patch manager calls LoadOneTerrainPatch as the player comes near a patch.
/// </summary>
public class LoadGeneratedWorldZoneGen : IZoneGenerator
{
	public LoadGeneratedWorldZoneGen()
	{
	}

	/// <summary>
	/// Loads every patch of the world at once.
	/// </summary>
	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zd.world == null)
		{
			return;
		}
		for (int gx = 0; gx < gs.zd.world.TerrainBlockCount; gx++)
		{
			for (int gy = 0; gy < gs.zd.world.TerrainBlockCount; gy++)
			{
				LoadOneTerrainPatch(gs, gx, gy, true);
			}
		}
	}

	/// <summary>
	/// Builds the terrain of patch (gx, gy) from its file; a patch already shown or without a
	/// file is left alone. allAtOnce loads its splat textures in one go instead of over a few
	/// frames.
	/// </summary>
	public void LoadOneTerrainPatch(GameState gs, int gx, int gy, bool allAtOnce)
	{
		if (gs == null || gs.fact == null || gs.repoFact == null || gs.zd == null || gs.zd.world == null ||
			gx < 0 || gy < 0 || gx >= gs.zd.TerrainGridSize || gy >= gs.zd.TerrainGridSize || gs.zd.terrains[gx, gy] != null)
		{
			return;
		}
		LocalRepository<TerrainPatchData> repo = gs.repoFact.Find<TerrainPatchData>() as LocalRepository<TerrainPatchData>;
		if (repo == null || repo.StringRepo == null)
		{
			return;
		}
		byte[] bytes = repo.StringRepo.LoadBytes(TerrainPatchData.GetFilename(gs, gs.zd.world.Id, gx, gy));
		if (bytes == null || bytes.Length < gs.zd.GetPatchFilesize(gs))
		{
			return;
		}

		// The file holds rows (z) of columns (x): heights as 2 bytes of 0..32768, four alpha
		// bytes, the zone id byte, then the objects as 2 bytes, columns outermost.
		int size = TerrainController.HeightmapResBase;
		float[,] heights = new float[size, size];
		float[,,] alphas = new float[size, size, 4];
		int[,] zoneIds = new int[size, size];
		int[,] objects = new int[size, size];
		int cur = 0;
		for (int y = 0; y < size; y++)
		{
			for (int x = 0; x < size; x++)
			{
				heights[y, x] = (bytes[cur] | (bytes[cur + 1] << 8)) / 32768f;
				cur += 2;
			}
		}
		for (int y = 0; y < size; y++)
		{
			for (int x = 0; x < size; x++)
			{
				for (int j = 0; j < 4; j++)
				{
					alphas[y, x, j] = bytes[cur++] / 255f;
				}
			}
		}
		for (int y = 0; y < size; y++)
		{
			for (int x = 0; x < size; x++)
			{
				zoneIds[y, x] = bytes[cur++];
			}
		}
		for (int x = 0; x < size; x++)
		{
			for (int y = 0; y < size; y++)
			{
				objects[x, y] = bytes[cur] | (bytes[cur + 1] << 8);
				cur += 2;
			}
		}

		TerrainPatchData patch = new TerrainPatchData();
		patch.WorldId = gs.zd.world.Id;
		patch.X = gx;
		patch.Y = gy;
		patch.worldObjects = objects;
		// The object manager reads zone ids [x, z] like the objects.
		patch.zoneIds = new int[size, size];
		patch.ZoneIdList = new List<NameValue>();
		for (int y = 0; y < size; y++)
		{
			for (int x = 0; x < size; x++)
			{
				int zoneId = zoneIds[y, x];
				patch.zoneIds[x, y] = zoneId;
				if (!patch.ZoneIdList.Exists(nv => nv.Id == zoneId))
				{
					Zone zone = gs.zoneList != null ? gs.zoneList.GetZone(zoneId) : null;
					if (zone != null)
					{
						patch.ZoneIdList.Add(new NameValue() { Id = zone.Id, Name = zone.Name });
					}
				}
			}
		}
		gs.zd.terrainPatches[gx, gy] = patch;

		GameObject root = GameObjectUtils.FindSingleton("StartTerrain");
		Terrain terr = new SetupDataZoneGen().SetupOneTerrainPatch(gs, root, gx, gy);
		if (terr == null)
		{
			return;
		}

		UnityZoneGenService zgs = gs.fact.GetInstance<IZoneGenService>() as UnityZoneGenService;
		if (zgs == null)
		{
			return;
		}
		zgs.SetOnePatchHeightmaps(gs, patch, terr, null, heights);
		new SetTerrainPatchSplatmapsZoneGen().SetOneTerrainPatchSplatmap(gs, patch, terr, allAtOnce);
		zgs.SetOnePatchAlphamaps(gs, patch, terr, alphas, zoneIds);
	}
}
