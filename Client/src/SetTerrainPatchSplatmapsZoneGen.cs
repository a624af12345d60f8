/*
 * Gives every terrain patch in the zone grid its texture layers. First it installs four
 * placeholder layers per zone listed on the patch, loaded from the BasicTerrains resources. Then a
 * coroutine, started through the game state cast to UnityGameState, replaces each layer with
 * procedurally generated regular and normal textures. Results are stored in gs.zd.zoneTerrainCache
 * under a world, zone type and channel key. Later patches and channels that produce the same key
 * reuse those textures instead of loading a prefab again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using UnityEngine;

public class SetTerrainPatchSplatmapsZoneGen : IZoneGenerator
{
	public SetTerrainPatchSplatmapsZoneGen()
	{
	}
	
	/// <summary>
	/// Carries a request's context through the art service load into OnDownloadPrefab, and is kept
	/// as the cache entry holding the generated textures.
	/// </summary>
	public class MaterialChosen
	{
		public int TextureTypeId;
		public ProceduralMaterial Mat;
		public int SplatmapIndex;
		public int BaseSplatmapIndex;
		public ZoneGenData zd;
		public int ZoneTypeId;
		public Texture2D RegTexture;
		public Texture2D NormTexture;
		public TerrainPatchData Patch;
		public Terrain Terr;
		public int ZoneId;
	}
	
	/// <summary>
	/// Order matches the channel numbering base, dirt, road, steep, so q in
	/// SetOneTerrainPatchSplatmap picks the matching placeholder.
	/// </summary>
	public static string[] BasicTerrains = new string[] { 
		"BasicBaseTerrain", 
		"BasicDirtTerrain", 
		"BasicRoadTerrain",
		"BasicSteepTerrain" 
	};
	
	/// <summary>
	/// Passes allAtOnce true, so every patch's coroutine applies its layers without waiting between
	/// steps.
	/// </summary>
	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zd.zoneType == null)
		{
			return;
		}
		if (gs.zd.terrainPatches == null)
		{
			return;
		}

		for(int x=0; x<gs.zd.TerrainGridSize; x++)
		{
			for(int y=0; y<gs.zd.TerrainGridSize; y++)
			{
				var patch = gs.zd.terrainPatches[x,y];
				Terrain terr = gs.zd.terrains[x,y] as Terrain;
				SetOneTerrainPatchSplatmap(gs, patch, terr, true);
			}
		}
	}
	
	public void SetOneTerrainPatchSplatmap(GameState gs, TerrainPatchData patch, Terrain terr, bool allAtOnce=false)
	{
		if (gs == null || gs.zd == null || patch == null || terr == null || terr.terrainData == null)
		{
			return;
		}
		List<NameValue> zoneIdList = patch.ZoneIdList;
		if (zoneIdList == null || zoneIdList.Count < 1)
		{
			zoneIdList = new List<NameValue>();
			zoneIdList.Add(new NameValue() {Id = 1});
		}

		//4 splats for each zone: base, dirt, road, steep
		SplatPrototype[] splatPrototype = new SplatPrototype[4 * zoneIdList.Count];
		// Zone i owns slots 4i to 4i+3; for example two zones give 8 prototypes, and the second
		// zone's road layer is slot 6.
		for(int i=0; i<zoneIdList.Count; i++)
		{
			int startIndex = i*4;
			for(int q=0; q<4; q++)
			{
				int index = startIndex + q;
				SplatPrototype sp = new SplatPrototype();
				sp.texture = Resources.Load(BasicTerrains[q % BasicTerrains.Length]) as Texture2D;
				sp.tileSize = new Vector2(4, 4);
				sp.tileOffset = new Vector2(0, 0);
				splatPrototype[index] = sp;
			}
		}
		terr.terrainData.splatPrototypes = splatPrototype;
		
		UnityGameState ugs = gs as UnityGameState;
		ugs.StartCoroutine(DelayLoadSplats(gs, terr, patch, allAtOnce));
	}

	/// <summary>
	/// For each zone it fills base (channel 0), steep (3), dirt (1) and road (2) in that order.
	/// Unless allAtOnce is set, it pauses between steps so the work spreads over time. Zones or
	/// zone types that cannot be found are skipped and keep their placeholders.
	/// </summary>
	IEnumerator DelayLoadSplats(GameState gs, Terrain terr, TerrainPatchData patch, bool allAtOnce=false)
	{
		if (gs == null || terr == null || patch == null || patch.ZoneIdList == null || gs.data == null)
		{
			yield break;
		}
		for(int i=0; i<patch.ZoneIdList.Count; i++)
		{
			if (!allAtOnce)
			{
				yield return new WaitForSeconds(.13f);
			}
			int startIndex = i*4;
			Zone zone = gs.zoneList.GetZone(patch.ZoneIdList[i].Id);
			if (zone == null)
			{
				continue;
			}
			ZoneType ztype = gs.data.Get<ZoneType>(zone.ZoneTypeId);
			if (ztype == null)
			{
				continue;
			}
			// The channel argument feeds the cache key, while the slot argument is the absolute
			// index in the terrain's layer array.
			SetupProceduralMaterial(gs, zone, ztype, patch, terr, ztype.BaseTextureTypeId, 0, startIndex);
			if (!allAtOnce)
			{
				yield return new WaitForSeconds(.15f);
			}
			SetupProceduralMaterial(gs, zone, ztype, patch, terr, ztype.RockTextureTypeId, 3, startIndex + 3);
			if (!allAtOnce)
			{
				yield return new WaitForSeconds(.22f);
			}
			SetupProceduralMaterial(gs, zone, ztype, patch, terr, ztype.DirtTextureTypeId, 1, startIndex + 1);
			if (!allAtOnce)
			{
				yield return new WaitForSeconds(.25f);
			}
			SetupProceduralMaterial(gs, zone, ztype, patch, terr, ztype.RoadTextureTypeId, 2, startIndex + 2);
		}
		
		yield break;
	}
	
	/// <summary>
	/// The key uses only world, zone type and channel; for example world 3, zone type 7, channel 2
	/// gives "W3Z7S2".
	/// </summary>
	public static string GetSplatTextureCacheKey(GameState gs, int worldId, int zoneId, int zoneTypeId, int baseSplatChannel)
	{
		return "W" + worldId + "Z" + zoneTypeId + "S" + baseSplatChannel;
	}
	
	//channel 0 == base, 1==dirt, 2==road, 3==steep
	void SetupProceduralMaterial(GameState gs, Zone zone, ZoneType zoneType, TerrainPatchData patch, Terrain terr, int textureId, int baseSplatIndex, int splatIndex)
	{
		if (gs == null || gs.zd == null || gs.world == null || zone == null || zoneType == null || patch == null
			|| terr == null || terr.terrainData == null || terr.terrainData.splatPrototypes == null
			|| baseSplatIndex < 0 || baseSplatIndex >= terr.terrainData.splatPrototypes.Length
				|| splatIndex < 0 || splatIndex >= terr.terrainData.splatPrototypes.Length)
		{
			return;
		}
		//NOTES: all textures in a terrain will be based on zone's terrain

		string key = GetSplatTextureCacheKey(gs, gs.world.Id, zone.Id, zoneType.Id, baseSplatIndex);
		// A cache hit applies the stored textures at once and skips the prefab load.
		if (gs.zd.zoneTerrainCache != null && gs.zd.zoneTerrainCache.ContainsKey(key))
		{
			MaterialChosen matCached = gs.zd.zoneTerrainCache[key] as MaterialChosen;
			if (matCached != null)
			{
				SetNewSplatProto(gs, terr, patch, matCached.RegTexture, matCached.NormTexture, splatIndex);
				return;
			}
		}
		TextureType tt = gs.data.Get<TextureType>(textureId);
		// An unknown texture type falls back to type 1.
		if (tt == null)
		{
			tt = gs.data.Get<TextureType>(1);
		}
		string prefName = tt.Name + "TerrainPrefab.prefab";
		
		IArtService art = gs.fact.GetInstance<IArtService>();
		MaterialChosen mat = new MaterialChosen() {
				TextureTypeId = tt.Id, SplatmapIndex = splatIndex, BaseSplatmapIndex = baseSplatIndex,
			zd = gs.zd, ZoneTypeId = zoneType.Id, ZoneId=zone.Id, 
			Patch=patch, Terr=terr };
		// The result reaches OnDownloadPrefab, with mat as its data argument.
		art.Load(gs, "terraintextureprefabs", prefName, OnDownloadPrefab, mat);
	}
	
	/// <summary>
	/// Replaces the texture and normal map of one existing layer. The array is assigned back
	/// because Unity only applies layer changes when splatPrototypes is set.
	/// </summary>
	void SetNewSplatProto(GameState gs, Terrain terr, TerrainPatchData patch, Texture2D regTex, Texture2D normTex, int splatIndex)
	{
		if (gs == null || terr == null || terr.terrainData == null || regTex == null || normTex == null || patch == null
			|| terr.terrainData == null || terr.terrainData.splatPrototypes == null)
		{
			return;
		}
		SplatPrototype[] splatProto = terr.terrainData.splatPrototypes;
		if (splatProto == null || splatIndex < 0 || splatIndex >= splatProto.Length)
		{
			return;
		}
		if (splatProto[splatIndex] == null)
		{
			return;
		}
		splatProto[splatIndex].texture = regTex;
		splatProto[splatIndex].normalMap = normTex;

		terr.terrainData.splatPrototypes = splatProto;
	}

	/// <summary>
	/// Every early exit destroys the loaded object, so the prefab instance never outlives this
	/// call.
	/// </summary>
	void OnDownloadPrefab(GameState gs, string url, object obj, object dataIn=null)
	{
		if (gs == null || url == null)
		{
			return;
		}

		GameObject go = obj as GameObject;
		if (go == null)
		{
			// If the loader returned no GameObject, it tries a local Resources copy named by the
			// url without its ".prefab" suffix.
			go = Resources.Load(url.Replace(".prefab", "")) as GameObject;
		}
		
		MaterialChosen mat = dataIn as MaterialChosen;
		if (go == null || mat == null || mat.Patch == null || mat.Terr == null || mat.Terr.terrainData == null)
		{
			GameObject.Destroy(go);
			return;
		}
		
		string key = GetSplatTextureCacheKey(gs, gs.world.Id, mat.ZoneId, mat.ZoneTypeId, mat.BaseSplatmapIndex);
		// The cache is checked again because another request with the same key may have finished
		// while this one was loading.
		if (gs.zd.zoneTerrainCache != null && gs.zd.zoneTerrainCache.ContainsKey(key))
		{
			MaterialChosen matCached = gs.zd.zoneTerrainCache[key] as MaterialChosen;
			if (matCached != null && matCached.RegTexture != null && matCached.NormTexture != null)
			{
				GameObject.Destroy(go);
				SetNewSplatProto(gs, mat.Terr, mat.Patch, matCached.RegTexture, matCached.NormTexture, mat.SplatmapIndex);
				return;
			}
		}
		
		// The seed depends on the slot; for example zone seed 100 and slot 5 give 155.
		MyRandom rand = new MyRandom(gs.zd.zone.Seed + mat.SplatmapIndex * 11);
		
		MeshRenderer renderer = GameObjectUtils.GetComponentNamed<MeshRenderer>(go, string.Empty);
		if (renderer == null)
		{
			GameObject.Destroy(go);
			return;
		}
		ProceduralMaterial material = renderer.sharedMaterial as ProceduralMaterial;
		if (material == null)
		{
			GameObject.Destroy(go);
			return;
		}
		RpgGameData data = gs.data as RpgGameData;
		if (data == null)
		{
			GameObject.Destroy(go);
			return;
		}
		TextureType texTypeBase = data.Get<TextureType>(0);
		if (texTypeBase == null)
		{
			GameObject.Destroy(go);
			return;
		}
		TextureType texType = data.Get<TextureType>(mat.TextureTypeId);
		if (texType == null)
		{
			GameObject.Destroy(go);
			return;
		}
		
		float maxSize = MathUtils.FloatRange(2, 5, rand);
		float minSize = maxSize * MathUtils.FloatRange(0.75, 1.25, rand);
		
		// Element 0 is used as the regular texture and element 1 as the normal map.
		Texture2D[] texs = RenderUtils.GenerateProceduralTexture(gs, material, texTypeBase, texType,
			rand.Next()); 
		if (texs == null || texs.Length < 2)
		{
			GameObject.Destroy(go);
			return;
		}
		SetNewSplatProto(gs, mat.Terr, mat.Patch, texs[0], texs[1], mat.SplatmapIndex);
		mat.RegTexture = texs[0];
		mat.NormTexture = texs[1];
		if (gs.zd.zoneTerrainCache == null)
		{
			gs.zd.zoneTerrainCache = new Dictionary<string, object>();
		}
		// Slots sharing a key reuse this entry even though their seeds differed.
		gs.zd.zoneTerrainCache[key] = mat;

		GameObject.Destroy(go);
	}
}
