/*
 * Fills the zone heightmap with a base shape and sets the water height. The shape is a dome that
 * is highest at the centre and falls to minGrid at the edges. Any part above the base start
 * percent is flattened by two thirds. Perlin noise is then added, faded out near the edges, and
 * negative heights are clamped to zero. Random values come from the world seed and the zone seed.
 */
using UnityEngine;
using System;

using Domain;
using Domain.Rpg;
using Services;

public class WorldSetBaseTerrainHeightsZoneGen : IZoneGenerator
{
    public const float HeightPerGrid = 0.055f;

    

    public void Generate(GameState gs)
    {
        if(gs == null || gs.zd == null) { return; }

        RpgGameData data = gs.data as RpgGameData;
        if (data == null) { return; }

        ZoneType zoneType = gs.zd.zoneType;
        if (zoneType == null) { return; }
        Zone zone = gs.zd.zone;
        if (zone == null) { return; }

        int wid = gs.zd.hwid;
        int hgt = gs.zd.hhgt;

        // The world seed is reduced modulo 1000000000 before the offset is added.
        MyRandom ran = new MyRandom(((WorldStub)gs.world).Seed % 1000000000 + 192873);

        gs.zd.WaterHeight = gs.zd.BaseHeightStartPercent * gs.zd.BaseMaxHeight;

        // How much does one grid vary from the previous grid?
        float mult = MathUtils.FloatRange(0.05f, 0.1f, ran);
        // Picks a per-grid height step within 5 to 10 percent of 0.055. With mult 0.08, for
        // example, the step falls between 0.0506 and 0.0594.
        float hMult = MathUtils.FloatRange(HeightPerGrid * (1 - mult), HeightPerGrid * (1+ mult), ran);
        float minGrid = gs.zd.BaseHeightStartPercent - (hMult * 1.5f);
        // With a start percent of 0.3, a step of 0.055 and a TerrainGridSize of 8, maxGrid is 0.3
        // + 0.055*3 = 0.465 and minGrid is 0.3 - 0.0825 = 0.2175.
        float maxGrid = gs.zd.BaseHeightStartPercent + (hMult * (gs.zd.TerrainGridSize/2-1));

        NoiseService Perlin = gs.fact.GetInstance<NoiseService>();

        // Add Perlin noise
        int seed = zone.Seed + 19383;
        float X = 0.23f;
        float Y = 0.021f;

        float H = 1.9f;
        int oct = 2;

        // Y and H scale with the heightmap width relative to 513.
        Y *= (float)Math.Pow((double)gs.zd.hwid / 513.0, 0.5);
        H *= (float)Math.Pow((double)gs.zd.hwid / 513.0, 0.95);

        float adjustmentStart = 0.85f;

        float[,] newMap = Perlin.Perlin(gs, X, H, Y, oct, seed, wid, hgt, 0, 0, 0);
        float maxExp = 1.1f;

        for (int x = 0; x < wid; x++)
        {
            // Goes from 0 at the centre column to 1 at the edges.
            float xDist = (float)Math.Abs((x - wid/2f) / (wid/2f));
            for (int y = 0; y < hgt; y++)
            {
                float yDist = (float)Math.Abs((y - hgt/2f) / (hgt/2f));


                // A 1.1-power distance, capped at 1, lies between diamond-shaped and round
                // falloff; dist2 takes the smaller of it and the square distance.
                float expDist = (float)Math.Pow(Math.Pow(xDist, maxExp) + Math.Pow(yDist, maxExp), 1.0f / maxExp);
                if (expDist > 1) { expDist = 1; }

                float dist = (float)Math.Max(xDist, yDist);
                float dist2 = (float)Math.Min(expDist, dist);

                // Blends from maxGrid at the centre (dist2 0) to minGrid at the edge (dist2 1).
                float heightVal = maxGrid * (1 - dist2) + minGrid * dist2;
                if(heightVal > gs.zd.BaseHeightStartPercent)
                {
                    // Keeps a third of the height above the start percent; 0.465 becomes 0.3 +
                    // 0.165*0.34 = 0.356.
                    heightVal -= (heightVal - gs.zd.BaseHeightStartPercent) * 0.66f;
                }
                gs.zd.heights[x, y] = heightVal;

                float PerlinMult = 1.0f;
                if (dist2 > adjustmentStart)
                {
                    // Noise weight drops linearly from 1 at dist2 0.85 to 0 at the edge; a dist2
                    // of 0.925 gives 0.5.
                    PerlinMult =  (1 - dist2) / (1 - adjustmentStart);
                }

                float maxPerlin = gs.zd.EdgeHeightmapAdjustPercent(gs, x, y);
                // The zone data's edge adjustment can lower the noise weight further, but never
                // raise it.
                if (PerlinMult > maxPerlin)
                {
                    PerlinMult = maxPerlin;
                }

                float cell = newMap[x, y];

                gs.zd.heights[x, y] += (cell * PerlinMult);
                if(gs.zd.heights[x,y] < 0)
                {
                    gs.zd.heights[x, y] = 0;
                }


            }
        }
    }
}
