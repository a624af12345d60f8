/*
 * Prepares the eight splat channels of each terrain and starts loading a procedural material for
 * each channel. For each terrain it installs placeholder prototypes, then requests textures for
 * channels 0 to 5 and two override textures for channels 6 and 7, storing the trimmed override
 * list in currOverrides. Each load finishes asynchronously: the callback waits a frame, builds
 * textures from the prefab's procedural material, swaps them into one channel of every terrain and
 * caches the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Domain;
using Domain.Rpg;

public class SetSplatmapPrototypesZoneGen : IZoneGenerator
{
	/// <summary>
	/// Channel k takes BasicTerrains[k % 4], so channels 0 to 7 get base, dirt, road, steep, then
	/// the same four again.
	/// </summary>
	public static string[] BasicTerrains = {"BasicBaseTerrain", "BasicDirtTerrain", "BasicRoadTerrain", "BasicSteepTerrain"
                                            };

    /// <summary>
    /// Carries the request's context through the art service load as the callback's dataIn;
    /// RegTexture and NormTexture are set once the textures have been built.
    /// </summary>
    public class MaterialChosen
    {
        public int TextureTypeId;
        public ProceduralMaterial Mat;
		public int SplatmapIndex;
        public ZoneGenData zd;
        public int ZoneTypeId;

        public Texture2D RegTexture;
        public Texture2D NormTexture;
    }

	public SetSplatmapPrototypesZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null || gs.zd.zoneType == null)
            return;

		RpgGameData data = gs.data as RpgGameData;

		if (data == null)
			return;

        for (int i = 0; i < gs.zd.TerrainGridSize; ++i)
        {
            for (int j = 0; j < gs.zd.TerrainGridSize; ++j)
            {
                SplatPrototype[] splats = new SplatPrototype[8];

				for (int k = 0; k < splats.Length; ++k)
				{
                    SplatPrototype splat = new SplatPrototype();

                    splat.texture = Resources.Load(BasicTerrains[k % BasicTerrains.Length]) as Texture2D;

                    // 16 by 16 divided by 4 gives 4 by 4 tiles.
                    splat.tileSize = new Vector2(16, 16) / 4;
                    splat.tileOffset = new Vector2(0, 0);

                    splats[k] = splat;
				}

				gs.zd.SetTerrainData(i, j, "splatPrototypes", splats);

                ZoneType zt = gs.zd.currentZoneType;

                if (zt == null)
                    zt = gs.zd.zoneType;

                int typeId = 0;
                if (zt != null)
                    typeId = zt.Id;

				GetProceduralMaterial(gs, typeId, zt.BaseTextureTypeId, 0);
				GetProceduralMaterial(gs, typeId, zt.DirtTextureTypeId, 1);
				GetProceduralMaterial(gs, typeId, zt.RockTextureTypeId, 3);
				GetProceduralMaterial(gs, typeId, zt.RoadTextureTypeId, 2);
				GetProceduralMaterial(gs, typeId, zt.SandTextureTypeId, 4);
				GetProceduralMaterial(gs, typeId, zt.BlueTextureTypeId, 5);

                // Both override channels default to the zone's base texture until an override
                // supplies its own.
                int[] overrides = new int[2] { zt.BaseTextureTypeId, zt.BaseTextureTypeId };

                if (gs.zd.zone.Overrides != null)
                {
                    List<ZoneOverride> shuffled = new List<ZoneOverride>(gs.zd.zone.Overrides);

                    // The seed is fixed per zone and the list is rebuilt on each terrain pass, so
                    // every pass drops the same overrides; with four overrides and a
                    // MaxOverrideZones of 2, two random indices are removed.
                    MyRandom shuffleR = new MyRandom(gs.zd.zone.Seed + 46454);

                    while (shuffled.Count > gs.zd.MaxOverrideZones) 
                        shuffled.RemoveAt(shuffleR.Next() % shuffled.Count);

                    gs.zd.currOverrides = shuffled;

					for (int k = 0; k < shuffled.Count && k < gs.zd.MaxOverrideZones; ++k)
					{
						// An override whose zone type isn't found keeps the base-texture default.
						ZoneType zoneT = data.Get<ZoneType>(shuffled[k].ZoneTypeId);

                        if (zoneT == null)
                            continue;

						overrides[k] = zoneT.BaseTextureTypeId;
					}
                }

                GetProceduralMaterial(gs, typeId, overrides[0], 6);
                GetProceduralMaterial(gs, typeId, overrides[1], 7);
            }
        }
    }

	/// <summary>
	/// Falls back to TextureType 1 when the id is unknown, then requests the prefab named after the
	/// texture, so a type named "Moss" gives "MossTerrainPrefab.prefab", with OnDownloadPrefab as
	/// the callback.
	/// </summary>
	private void GetProceduralMaterial(GameState gs, int zoneTypeId, int terrainTypeId, int splatmapIndex)
	{
        if (gs == null || gs.zd == null)
            return;

		RpgGameData data = gs.data as RpgGameData;

		if (data == null)
			return;

        TextureType tt = data.Get<TextureType>(terrainTypeId);

        if (tt == null)
            tt = data.Get<TextureType>(1);

        string url = tt.Name + "TerrainPrefab.prefab";

		IArtService artServ = gs.fact.GetInstance<IArtService>();

        MaterialChosen mc = new MaterialChosen();
        mc.TextureTypeId = tt.Id;
		mc.SplatmapIndex = splatmapIndex;
		mc.zd = gs.zd;
        mc.ZoneTypeId = zoneTypeId;

        artServ.Load(gs, "terraintextureprefabs", url, OnDownloadPrefab, mc);
	}

	private void OnDownloadPrefab(GameState gs, string url, object obj, object dataIn = null)
	{
        UnityGameState ugs = gs as UnityGameState;

		// Without a UnityGameState no coroutine runs and the material is never applied.
		if (ugs != null)
			ugs.StartCoroutine(DelayOnDownloadPrefab(gs, url, obj, dataIn));
	}

	private IEnumerator DelayOnDownloadPrefab(GameState gs, string url, object obj, object dataIn)
	{
        // Waits one frame before the loaded result is used.
        yield return 1;

        InnerOnDownloadPrefab(gs, url, obj, dataIn);
    }




	private void InnerOnDownloadPrefab(GameState gs, string url, object obj, object dataIn)
	{
        if (gs == null || url == null)
            return;

        GameObject go = obj as GameObject;

        // If the load delivered no GameObject, the prefab is loaded from Resources by its name
        // without the extension.
        if (go == null)
            go = Resources.Load(url.Replace(".prefab", string.Empty)) as GameObject;

        MaterialChosen mc = dataIn as MaterialChosen;

        ZoneGenData zgd = mc.zd;

        if (zgd == null || gs.zd.zone == null || zgd.terrainData == null)
        {
            GameObject.Destroy(go);
            return;
        }

        // Zone type 3 with texture type 12 gives "Splat3-12". The key omits the splat index, so a
        // second channel with the same types stops here once the first has been cached.
        string key = "Splat" + mc.ZoneTypeId + "-" + mc.TextureTypeId;

        if (gs.zd.zoneTerrainCache != null && gs.zd.zoneTerrainCache.ContainsKey(key))
        {
            GameObject.Destroy(go);
            return;
        }

        // Seeding by splat index gives each channel its own textures. The two FloatRange draws
        // come before r.Next(), so they shape the texture seed.
        MyRandom r = new MyRandom(gs.zd.zone.Seed + mc.SplatmapIndex * 11);

		MeshRenderer mr = GameObjectUtils.GetComponentNamed<MeshRenderer>(go, string.Empty);

		if (mr == null)
		{
			GameObject.Destroy(go);
			return;
		}

        ProceduralMaterial mat = mr.sharedMaterial as ProceduralMaterial;

        if (mat == null)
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

		// TextureType 0 is the base type passed to the texture generator.
		TextureType ttbase = data.Get<TextureType>(0);

        if (ttbase == null)
        {
            GameObject.Destroy(go);
            return;
        }

        TextureType tt = data.Get<TextureType>(mc.TextureTypeId);

        if (tt == null)
        {
            GameObject.Destroy(go);
            return;
        }

        float size = MathUtils.FloatRange(2, 5, r);

        float scale = size * MathUtils.FloatRange(.75, 1.25, r);

        // Element 0 becomes the channel's diffuse texture and element 1 its normal map.
        Texture2D[] bothProceds = RenderUtils.GenerateProceduralTexture(gs, mat, ttbase, tt, r.Next());

        for (int i = 0; i < gs.zd.TerrainGridSize; ++i)
        {
            for (int j = 0; j < gs.zd.TerrainGridSize; ++j)
            {
		        // Copies the terrain data's current eight prototypes and replaces only this
		        // channel, leaving the other seven as they were.
		        SplatPrototype[] destSplats = new SplatPrototype[8];

		        TerrainData terData = gs.zd.terrainData[i, j] as TerrainData;

                if (terData == null)
                    return;
                
				SplatPrototype[] splats = terData.splatPrototypes;

                if ((splats == null || splats.Length != 8))
                    return;

        

		        for (int k = 0; k < 8; ++k)
		        {
                    destSplats[k] = splats[k];
		        }

				destSplats[mc.SplatmapIndex].tileSize = new Vector2(16, 16) / 4 * 1;
                destSplats[mc.SplatmapIndex].tileOffset = new Vector2(0, 0) * 1;
                destSplats[mc.SplatmapIndex].texture = bothProceds[0];
                destSplats[mc.SplatmapIndex].normalMap = bothProceds[1];

                gs.zd.SetTerrainData(i, j, "splatPrototypes", destSplats);

                mc.RegTexture = bothProceds[0];
                mc.NormTexture = bothProceds[1];

                if (gs.zd.zoneTerrainCache == null)
                    gs.zd.zoneTerrainCache = new Dictionary<string, object>();

                gs.zd.zoneTerrainCache[key] = mc;
            }
        }

        GameObject.Destroy(go);
    }
}
