/*
 * Moves terrain splat weight off the base layer onto layers 1 and 3 over hill cells. Generate runs
 * GenerateOne over the whole height-map area. GenerateOne clamps the rectangle, draws one noise
 * field sized to it and one dirt share from a random source seeded by zone.Seed, then rewrites
 * gs.zd.alphas in place.
 */
using System;
using Domain;
using Domain.Rpg;
using Services;

/// <summary>
/// Paints the wall hills: on hill cells part of the base layer's weight goes to dirt (layer 1)
/// and rock (layer 3), more the higher the hill, broken up by noise. Roads are left alone.
/// </summary>
public class AddWallSplatsZoneGen : IZoneGenerator
{
	public AddWallSplatsZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null)
		{
			return;
		}
		GenerateOne(gs, gs.zd.zone, gs.zd.zoneType, 0, 0, gs.zd.hwid, gs.zd.hhgt);
	}

	public void GenerateOne(GameState gs, Zone zone, ZoneType zoneType, int startx, int starty, int endx, int endy)
	{
		if (gs == null || gs.fact == null || gs.zd == null || gs.zd.alphas == null || gs.zd.wallHillHeights == null ||
			zone == null || zoneType == null)
		{
			return;
		}
		// Ends are clamped to the smaller of the height and alpha sizes, so both arrays take the
		// same x and y; an empty rectangle returns.
		startx = Math.Max(0, startx);
		starty = Math.Max(0, starty);
		endx = Math.Min(Math.Min(gs.zd.hwid, gs.zd.awid), endx);
		endy = Math.Min(Math.Min(gs.zd.hhgt, gs.zd.ahgt), endy);
		if (endx - startx < 1 || endy - starty < 1)
		{
			return;
		}

		MyRandom rand = new MyRandom(zone.Seed % 1000000000 + 31877);
		NoiseService noise = gs.fact.GetInstance<NoiseService>();
		float[,] mix = noise.Perlin(gs, 0.5, 12, 0.5, 2, rand.Next(), endx - startx, endy - starty);
		float dirtShare = MathUtils.FloatRange(0.4f, 0.7f, rand);

		for (int x = startx; x < endx; x++)
		{
			for (int y = starty; y < endy; y++)
			{
				float hill = gs.zd.wallHillHeights[x, y];
				if (hill <= 0 || gs.zd.alphas[x, y, 2] > 0)
				{
					continue;
				}
				if (UnityZoneGenService.WorldGenTest && gs.zd.worldZoneIds != null && gs.zd.worldZoneIds[x, y] != zone.Id)
				{
					continue;
				}
				// Example: hill 0.5 and noise 0.1 give share 0.4, so base weight 0.9 moves 0.36.
				// With dirt 0.6, layer 1 gains 0.216 and layer 3 gains 0.144, and the cell's total
				// weight is unchanged.
				float share = MathUtils.Clamp(0f, hill * 0.6f + mix[x - startx, y - starty], 0.8f);
				float moved = gs.zd.alphas[x, y, 0] * share;
				if (moved <= 0)
				{
					continue;
				}
				float dirt = MathUtils.Clamp(0f, dirtShare + mix[x - startx, y - starty], 1f);
				gs.zd.alphas[x, y, 0] -= moved;
				gs.zd.alphas[x, y, 1] += moved * dirt;
				gs.zd.alphas[x, y, 3] += moved * (1 - dirt);
			}
		}
	}
}
