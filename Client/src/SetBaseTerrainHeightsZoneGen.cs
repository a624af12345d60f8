/*
 * Writes Perlin-noise terrain heights into the zone's heightmap, either for the whole map through
 * Generate or for a rectangle through GenerateOne. GenerateOne clamps the bounds and derives noise
 * scale and frequency from the hill scales and the heightmap width. It then fetches a noise grid
 * from the factory's NoiseService and stores each sample plus a base height offset, floored at
 * zero.
 */
using System;
using System.Linq;
using UnityEngine;
using Domain;
using Domain.Rpg;
using Services;

public class SetBaseTerrainHeightsZoneGen : IZoneGenerator
{
    public SetBaseTerrainHeightsZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null)
            return;

        // Fills the whole heightmap.
        GenerateOne(gs, gs.zone, gs.zd.zoneType, 0, 0, gs.zd.hwid, gs.zd.hhgt);
	}

    public void GenerateOne(GameState gs, Zone zone, ZoneType zoneType, int startx, int starty, int endx, int endy)
    {
        if (gs == null || zone == null || zoneType == null)
            return;

        // An empty or reversed range does nothing.
        if (startx >= endx || starty >= endy )
            return;

        if (startx < 0)
            startx = 0;

        if (endx < 0)
            endx = 0;

        if (endx >= gs.zd.hwid)
            endx = gs.zd.hwid - 1;

        if (endy >= gs.zd.hhgt)
            endy = gs.zd.hhgt - 1;

		// Bounds are inclusive, so a range from 0 to 512 gives 513 samples.
		int awid = endx - startx + 1;
		int ahgt = endy - starty + 1;

        // The noise frequency grows with area only beyond 513 samples a side.
        int max = Math.Max(awid, Math.Max(ahgt, 513));

        // For a 1025-wide area, max is 1025 and multSize is about 2.0, which doubles the frequency
        // to about 5.0; areas up to 513 keep 1.
        float multSize = Math.Max(1, 1f * max / 513);

        float hillScale = zone.BaseHillScale * zoneType.BaseHillScale;

        // Clamping keeps the noise amplitude from going negative when either hill scale is below
        // zero.
        if (hillScale < 0)
            hillScale = 0;

        NoiseService noiseServ = gs.fact.GetInstance<NoiseService>() as NoiseService;

        int seed = zone.Seed + 19383;

        float UVScale = .3f;
        float Scale = .1f * hillScale;
        float Frequency = 2.5f * multSize;
        int Octaves = 2;

        // Scale and frequency follow the heightmap width relative to 513.
        Scale *= (float)Math.Pow(gs.zd.hwid / 513f, .77f);
        Frequency *= (float)Math.Pow(gs.zd.hwid / 513f, .75f);

        float[,] newHeights = noiseServ.Perlin(gs, UVScale, Frequency, Scale, Octaves, seed, awid, ahgt);

		for (int x = startx; x <= endx; ++x)
		{
			for (int y = starty; y <= endy; ++y)
			{
                // The noise is generated either way, but heights are only written when
                // WorldGenTest is off; Math.Max keeps every stored height at zero or above.
                if (!UnityZoneGenService.WorldGenTest)
                    gs.zd.heights[x, y] = Math.Max(0, newHeights[x, y] + gs.zd.BaseHeightStartPercent);
			}
        }
	}
}
