using System;
using Domain;
using Domain.Rpg;
using Services;
using UnityEngine;

/// <summary>
/// Grows grass: for each of the two grass kinds, noise decides how dense (0..15) it grows on
/// every dry, walkable cell off the roads. The amounts are kept in grassAmounts; a zone shows
/// them as the terrain's detail layers, the world test stores them with the world objects.
/// </summary>
public class AddPlantsZoneGen : IZoneGenerator
{
	public const int GrassKinds = 2;
	public const int MaxAmount = 15;
	/// <summary>
	/// Slope in degrees above which no grass grows.
	/// </summary>
	public const float MaxSteepness = 35f;
	public static string[] GrassTextures = { "Grass1", "Grass2" };

	public AddPlantsZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null)
		{
			return;
		}
		GenerateOne(gs, gs.zd.zone, gs.zd.zoneType, 0, 0, gs.zd.hwid, gs.zd.hhgt);
		if (!UnityZoneGenService.WorldGenTest)
		{
			SetDetailLayers(gs);
		}
	}

	public void GenerateOne(GameState gs, Zone zone, ZoneType zoneType, int startx, int starty, int endx, int endy)
	{
		if (gs == null || gs.fact == null || gs.zd == null || gs.zd.heights == null || gs.zd.alphas == null ||
			gs.zd.grassAmounts == null || zone == null || zoneType == null)
		{
			return;
		}
		startx = Math.Max(0, startx);
		starty = Math.Max(0, starty);
		endx = Math.Min(gs.zd.hwid, endx);
		endy = Math.Min(gs.zd.hhgt, endy);
		int w = endx - startx;
		int h = endy - starty;
		if (w < 1 || h < 1)
		{
			return;
		}

		MyRandom rand = new MyRandom(zone.Seed % 1000000000 + 41233);
		NoiseService noise = gs.fact.GetInstance<NoiseService>();
		float[][,] chances = new float[GrassKinds][,];
		for (int k = 0; k < GrassKinds; k++)
		{
			chances[k] = noise.Perlin(gs, 0.5, MathUtils.FloatRange(6f, 14f, rand) * (k + 1), 1.0, 2, rand.Next(), w, h);
		}
		float density = Math.Max(0, zone.BushDensity) * MaxAmount;
		float dryLevel = (gs.zd.WaterHeight + 0.2f) / gs.zd.size.Y;

		for (int x = startx; x < endx; x++)
		{
			for (int y = starty; y < endy; y++)
			{
				if (UnityZoneGenService.WorldGenTest && gs.zd.worldZoneIds != null && gs.zd.worldZoneIds[x, y] != zone.Id)
				{
					continue;
				}
				bool grows = gs.zd.heights[x, y] >= dryLevel && gs.zd.alphas[x, y, 2] <= 0.1f &&
					gs.zd.GetSteepness(y, x) <= MaxSteepness;
				for (int k = 0; k < GrassKinds; k++)
				{
					int amount = grows ? (int)(chances[k][x - startx, y - starty] * density) : 0;
					gs.zd.grassAmounts[x, y, k] = (short)MathUtils.Clamp(0, amount, MaxAmount);
				}
			}
		}
	}

	/// <summary>
	/// Gives every terrain patch the grass kinds as detail prototypes and the grass amounts of
	/// its 129 x 129 cells as detail layers.
	/// </summary>
	private void SetDetailLayers(GameState gs)
	{
		if (gs.zd.terrainData == null || gs.zd.grassAmounts == null)
		{
			return;
		}
		int patchSize = TerrainController.HeightmapResBase;
		for (int gx = 0; gx < gs.zd.TerrainGridSize; gx++)
		{
			for (int gy = 0; gy < gs.zd.TerrainGridSize; gy++)
			{
				TerrainData td = gs.zd.terrainData[gx, gy] as TerrainData;
				if (td == null)
				{
					continue;
				}
				DetailPrototype[] protos = new DetailPrototype[GrassKinds];
				for (int k = 0; k < GrassKinds; k++)
				{
					protos[k] = new DetailPrototype();
					protos[k].prototypeTexture = Resources.Load(GrassTextures[k]) as Texture2D;
					protos[k].renderMode = DetailRenderMode.GrassBillboard;
				}
				td.detailPrototypes = protos;

				// Patch rows follow the patch's Y and columns its X, as for the heights.
				for (int k = 0; k < GrassKinds; k++)
				{
					int[,] layer = new int[patchSize, patchSize];
					for (int i = 0; i < patchSize; i++)
					{
						int z = gy * (patchSize - 1) + i;
						for (int j = 0; j < patchSize; j++)
						{
							int x = gx * (patchSize - 1) + j;
							if (z < gs.zd.grassAmounts.GetLength(0) && x < gs.zd.grassAmounts.GetLength(1))
							{
								layer[i, j] = gs.zd.grassAmounts[z, x, k];
							}
						}
					}
					td.SetDetailLayer(0, 0, k, layer);
				}
			}
		}
	}
}
