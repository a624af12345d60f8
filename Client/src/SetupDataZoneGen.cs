/*
 * Prepares zone generation before terrain is shaped. It sets the main camera's far clip plane,
 * resolves world, zone and zone types into gs.zd, and reports failures through
 * IZoneGenService.ShowGenError. It then rebuilds the terrain patch grid under the StartTerrain
 * object, reusing terrains held by UnityZoneGenData's cache. Grid size comes from the service's
 * zone size, or from the world's TerrainBlockCount in world-gen test mode. For worlds not loaded
 * from storage (LoadedWorldId < 1), it allocates the per-cell work arrays sized to the whole
 * heightmap.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using UnityEngine;

public class SetupDataZoneGen : IZoneGenerator
{
	static float[,] _cachedHeights = null;

	/// <summary>
	/// Seed offset for small test worlds; Generate resets it to 6 on every run.
	/// </summary>
	public static int SmallFixedSeed = 4;
	
	public SetupDataZoneGen()
	{
	}
	
	public void Generate(GameState gs)
	{
		UnityGameState ugs = gs as UnityGameState;
		if (ugs == null || ugs.fact == null)
		{
			return;
		}
		GameObject camObj = GameObjectUtils.FindSingleton("MainCamera");
		if (camObj != null)
		{
			Camera cam = camObj.GetComponent<Camera>();
			if (cam != null)
			{
				if (gs.IsMobile())
				{
					// Mobile gets a shorter view distance of 150 against 500 elsewhere; the camera
					// is then deactivated either way.
					cam.farClipPlane = 150;
				}
				else
				{
					cam.farClipPlane = 500;
				}
			}
			camObj.SetActive(false);
		}
		
		IZoneGenService service = ugs.fact.GetInstance<IZoneGenService>();
		
		RpgGameData data = ugs.data as RpgGameData;
		if (data == null)
		{
			service.ShowGenError(gs, "Bad game data");
			return;
		}
		
		if (gs.zd == null)
		{
			service.ShowGenError(gs, "Missing ZoneGenData");
			return;
		}

		// Cleared so splat textures generated for a previous zone are not reused here.
		gs.zd.zoneTerrainCache = null;
		
		gs.zd.world = ugs.world;
		if (gs.zd.world == null)
		{
			service.ShowGenError(gs, "No world found");
			return;
		}
		
		gs.zd.zone = ugs.zone;
		if (gs.zd.zone == null)
		{
			service.ShowGenError(gs, "No zone found");
			return;
		}

		SmallFixedSeed = 6;
		
		if (UnityZoneGenService.WorldGenTest)
		{
			Application.targetFrameRate = 30;
			if (SmallFixedSeed > 0 && gs.zd.world.TerrainBlockCount <= 10)
			{
				gs.zd.world.Seed += SmallFixedSeed;
				gs.zd.zone.Seed += SmallFixedSeed;
			}
			else if (UnityZoneGenService.LoadedWorldId < 1)
			{
				gs.zd.world.Seed += (int) (System.DateTime.UtcNow.Ticks % 100000000);
				gs.zd.zone.Seed += (int) (System.DateTime.UtcNow.Ticks % 100000000);
				foreach(Zone z in gs.zoneList.Data)
				{
					z.Seed += (int) (System.DateTime.UtcNow.Ticks % 1000000000);
				}
			
			}
		}
		
		gs.zd.zoneType = data.Get<ZoneType>(gs.zd.zone.ZoneTypeId);
		if (gs.zd.zoneType == null)
		{
			service.ShowGenError(gs, "No zone type found");
			return;
		}
		
		//current zone type only matters for procgen zone, otherwise it's just the zoneType
		gs.zd.currentZoneType = null;
		// A zone with no current type uses its base type.
		if (gs.zd.zone.CurrentZoneTypeId > 0)
		{
			gs.zd.currentZoneType = data.Get<ZoneType>(gs.zd.zone.CurrentZoneTypeId);
		}
		if (gs.zd.currentZoneType == null)
		{
			gs.zd.currentZoneType = gs.zd.zoneType;
		}
		
		MyRandom rand = new MyRandom();
		
		
		gs.zd.perturbColor = new MyColorF();
		float delta = 0.2f;
		// Each colour channel gets a random multiplier between 0.8 and 1.2.
		gs.zd.perturbColor.R = MathUtils.FloatRange(1.0f-delta, 1.0f+delta, rand);
		gs.zd.perturbColor.G = MathUtils.FloatRange(1.0f-delta, 1.0f+delta, rand);
		gs.zd.perturbColor.B = MathUtils.FloatRange(1.0f-delta, 1.0f+delta, rand);
		
		GameObject rootTerrainObj = GameObjectUtils.FindSingleton("StartTerrain");
		if (rootTerrainObj == null)
		{
			service.ShowGenError(gs, "No terrain object found");
			return;
		}
		rootTerrainObj.SetActive(true);
		
		// Existing patches are gathered into a list first and handed to the terrain cache;
		// whatever remains under the root is destroyed below.
		List<GameObject> childrenToCache = new List<GameObject>();
		for(int i=0; i<rootTerrainObj.transform.childCount; i++)
		{
			Transform child = rootTerrainObj.transform.GetChild(i);
			if (child == null || child.gameObject == null)
			{
				continue;
			}
			childrenToCache.Add(child.gameObject);
		}
		UnityZoneGenData udata = gs.zd as UnityZoneGenData;
		if (udata != null)
		{
			foreach(GameObject go in childrenToCache)
			{
				udata.CacheTerrain(gs, go);
			}
		}

		//TERRAIN STUFF
		GameObjectUtils.DestroyAllChildren(rootTerrainObj);

		// 128 cells plus one edge row shared with the neighbour.
		int tilePatchResWithoutOverlap = 129;
		
		int tileSize = 0; //total size of heights on one size
			
		if (!UnityZoneGenService.WorldGenTest)
		{
			tileSize = (int) service.GetZoneSize(gs);
			// For example a zone size of 1025 gives (1025 - 1) / 128 = 8 patches per side.
			gs.zd.TerrainGridSize = ((tileSize - 1) / (tilePatchResWithoutOverlap - 1));
			if (gs.world != null)
			{
				gs.world.TerrainBlockCount = gs.zd.TerrainGridSize;
			}
		}
		else
		{
			// For example 4 blocks give 4 * 128 + 1 = 513 height samples per side.
			tileSize = (gs.world.TerrainBlockCount * (tilePatchResWithoutOverlap - 1)) + 1;
			gs.zd.TerrainGridSize = gs.world.TerrainBlockCount;
		}
		// Heightmap, alphamap and working arrays all share the full-zone size.
		gs.zd.dwid = tileSize;
		gs.zd.dhgt = tileSize;	//heightmap size
		gs.zd.ahgt = tileSize;		//alphamap size on actual terrain
		gs.zd.awid = tileSize;		//alphamap size on actual terrain
		gs.zd.hwid = tileSize;
		gs.zd.hhgt = tileSize;
		
		if (UnityZoneGenService.LoadedWorldId < 1)
		{
			// New worlds get one patch per grid cell.
			for(int q=0; q<gs.zd.world.TerrainBlockCount; q++)
			{
				for(int w=0; w<gs.zd.world.TerrainBlockCount; w++)
				{
					SetupOneTerrainPatch(gs, rootTerrainObj, q, w);
				}
			}
		}
		else
		{
			if (udata != null)
			{
				// Loaded worlds build patches and put them straight into the terrain cache,
				// emptying their grid slots for later reuse. Cells beyond TerrainGridSize return
				// null and are skipped.
				for(int q=0; q<9; q++)
				{
					for(int w=0; w<9; w++)
					{
						Terrain t = SetupOneTerrainPatch(gs, rootTerrainObj, q, w);
						if (t != null)
						{
							udata.CacheTerrain(gs, t.gameObject);
							gs.zd.terrains[q, w] = null;
							gs.zd.terrainData[q, w] = null;
							gs.zd.terrainPatches[q, w] = null;
						}
					}
				}
			}
		}

		gs.zd.size = new MyPointF(tileSize, gs.zd.BaseMaxHeight, tileSize);
		ugs.zoneSize = new Vector3(gs.zd.size.X, gs.zd.size.Y, gs.zd.size.Z);
			gs.zd.addedObjects = new bool[128, 128];
			// Only new worlds allocate the working arrays. The loops then set road distance to 100
			// and wall distance percent to 1 as defaults.
			if (UnityZoneGenService.LoadedWorldId < 1)
			{
				gs.zd.grassAmounts = new short[gs.zd.hwid, gs.zd.hhgt, 2];
				gs.zd.worldZoneIds = new short[gs.zd.hwid, gs.zd.hhgt];
				
				gs.zd.SetAllTerrainNeighbors(gs);
				gs.zd.DistanceToWallCenter(0, 0);
				gs.zd.alphas = new float[gs.zd.awid, gs.zd.ahgt, 8];
				gs.zd.heights = new float[gs.zd.hwid, gs.zd.hhgt];
				gs.zd.zoneCenters = new List<Location>();
				gs.zd.wallHillHeights = new float[gs.zd.hwid, gs.zd.hhgt];
				gs.zd.wallDistancePercent = new float[gs.zd.hwid, gs.zd.hhgt];
				gs.zd.isWallCenter = new bool[gs.zd.hwid, gs.zd.hhgt];
				gs.zd.roadDistances = new float[gs.zd.hwid, gs.zd.hhgt];
				gs.zd.worldObjects = new int[gs.zd.hwid, gs.zd.hhgt];
				for(int x=0; x<gs.zd.hwid; x++)
				{
					for(int y=0; y<gs.zd.hhgt; y++)
					{
						gs.zd.worldZoneIds[x, y] = 0;
						gs.zd.roadDistances[x, y] = 100;
						gs.zd.wallDistancePercent[x, y] = 1;
					}
				}
			}
	}
	
	
	/// <summary>
	/// Returns null for a cell outside the grid or when gs.zd is not UnityZoneGenData. Otherwise it
	/// returns a terrain registered in gs.zd at (gx, gy), 129 samples square, with flat heights and
	/// eight blank splat layers.
	/// </summary>
	public Terrain SetupOneTerrainPatch(GameState gs, GameObject parent, int gx, int gy)
	{
		if (gs == null || gs.zd == null || gx < 0 || gy < 0 || gx >= gs.zd.TerrainGridSize || gy >= gs.zd.TerrainGridSize
			|| parent == null)
		{
			return null;
		}
		UnityZoneGenData udata = gs.zd as UnityZoneGenData;
		if (udata == null)
		{
			return null;
		}
		
		//NOTES:
		//Tile = actual object that will be made into a terrain.
		//  heightmapResolution and alphamapResolution equals the size of the tile
		//Terrain = on Tile object, size = heightmap 0r alphamap resolution + 1 if overlapping
		
		float parentSize = gs.zd.hwid;
		int overlappingTileSize = 129; //129 equals one with 128 + 1 overlapping a neighbor
		float[,] heightMap = new float[overlappingTileSize, overlappingTileSize];
		//height maps should be the size of a tile + 1
		//same with alpha (allowed can have different in differents axis, but not in our use)
		for(int x=0; x<overlappingTileSize; x++)
		{
			for(int y=0; y<overlappingTileSize; y++)
			{
				// Every sample starts at the zone's base height fraction.
				heightMap[x, y] = gs.zd.BaseHeightStartPercent;
			}
		}

		int alphaRes = overlappingTileSize;
		float[,,] alphaMap = new float[alphaRes, alphaRes, 8];
		// Patches sit 129 units apart on x and z by grid index.
		Vector3 pos = new Vector3(gx * overlappingTileSize, 0, gy * overlappingTileSize);
		string terrName = "Terrain" + gx + "_" + gy;
		Terrain terr = udata.GetCachedTerrain(gs);
		// A cached terrain is only moved, renamed and registered; its existing data is kept and
		// none of the setup below runs.
		if (terr != null)
		{
			terr.transform.parent = parent.transform;
			terr.transform.localPosition = pos;
			terr.name = terrName;
			gs.zd.SetTerrain(gx, gy, terr);
			gs.zd.SetTerrainData(gx, gy, terr.terrainData);
			return terr;
		}
		GameObject go = GameObjectUtils.FindChild(parent, terrName);
		if (go == null)
		{
			go = new GameObject();
			go.name = terrName;
		}
		go.transform.parent = parent.transform;
		go.transform.localPosition = pos;
		
		terr = go.GetComponent<Terrain>();
		if (terr == null)
		{
			terr = go.AddComponent<Terrain>();
		}
		terr.materialType = UnityEngine.Terrain.MaterialType.BuiltInStandard;
		terr.materialTemplate = new Material(Shader.Find("Nature/Terrain/Standard"));
		terr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Simple;
		TerrainData datOut = terr.terrainData;
		if (datOut == null)
		{
			datOut = new TerrainData();
			terr.terrainData = datOut;
			terr.treeDistance = 500;
			terr.treeBillboardDistance = 200;
		}
		datOut.thickness = .1f;
		SetFinalTerrainDataZoneGen setFinal = new SetFinalTerrainDataZoneGen();
		setFinal.SetOneTerrainData(gs, terr);
		
		TerrainCollider col = go.GetComponent<TerrainCollider>();
		// An existing collider keeps whatever terrainData it already had.
		if (col == null)
		{
			col = go.AddComponent<TerrainCollider>();
			col.terrainData = datOut;
		}
		gs.zd.SetTerrainData(gx, gy, datOut);
		gs.zd.SetTerrain(gx, gy, terr);
		gs.zd.terrainData[gx, gy] = datOut;
		datOut.heightmapResolution = overlappingTileSize;
		datOut.alphamapResolution = overlappingTileSize;
		// Integer division gives 32.
		datOut.baseMapResolution = overlappingTileSize / 4;
		//SET FINAL DATA HERE
		datOut.SetHeights(0, 0, heightMap);
		
		// Eight layers match the alphamap depth of 8; the all-zero alphamap leaves every weight at
		// zero.
		SplatPrototype[] splat = new SplatPrototype[8];
		Vector2 tile = new Vector2(4, 4);
		for(int q=0; q<splat.Length; q++)
		{
			Texture2D tex = new Texture2D(4, 4);
			SplatPrototype splatRed = new SplatPrototype();
			splatRed.texture = tex;
			splatRed.normalMap = null;
			splatRed.tileSize = tile;
			splatRed.tileOffset = new Vector2(0, 0);
			splat[q] = splatRed;
		}
		datOut.splatPrototypes = splat;
		datOut.SetAlphamaps(0, 0, alphaMap);
		
		//SET FINAL TERRAIN DATA STUFF
		float tileHeight = gs.zd.BaseMaxHeight;
		datOut.heightmapResolution = overlappingTileSize;
		// Each patch spans 129 units horizontally and BaseMaxHeight vertically.
		datOut.size = new Vector3(overlappingTileSize, tileHeight, overlappingTileSize);
		datOut.alphamapResolution = overlappingTileSize;
		int tileDetailSize = datOut.alphamapWidth;
		
		// Outside test mode the zone's heightmap size is fixed at 513; in test mode
		// UnityZoneGenData supplies it.
		if (!UnityZoneGenService.WorldGenTest)
		{
			gs.zd.zone.HeightMapSize = 513;
		}
		else
		{
			UnityZoneGenData uzd = gs.zd as UnityZoneGenData;
			if (uzd == null)
			{
				return terr;
			}
			gs.zd.zone.HeightMapSize = uzd.GetHeightmapSize(gs);
		}
		// 129 detail cells per side, grouped 16 per rendering patch.
		datOut.SetDetailResolution(overlappingTileSize, 16);
		return terr;
	}

}
