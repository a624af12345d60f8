/*
 * Adds noise-based hills, spikes and dips to a zone's heightmap. Generate requires RPG game data
 * and passes the full zone grid to GenerateOneZone. That method clamps the rectangle, derives
 * amplitude and density from zone and zone-type scales, and builds four Perlin grids from seeds
 * tied to the zone. Each cell's height change is damped near roads, near borders with other zones
 * and by the zone edge adjustment, then added to gs.zd.heights in place. All random draws come
 * from one generator seeded by the zone and world seeds, so their order fixes the terrain.
 */
using System;
using Domain;
using Domain.Rpg;
using Services;
using UnityEngine;

// AddTerrainDetailHeightsZoneGen
public class AddTerrainDetailHeightsZoneGen : IZoneGenerator
{
    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.zoneType == null)
        {
            return;
        }
        // Stops unless the game data is RpgGameData.
        RpgGameData rpgGameData = gs.data as RpgGameData;
        if (rpgGameData == null)
        {
            return;
        }
        IZoneGenService instance = gs.fact.GetInstance<IZoneGenService>();
        this.GenerateOneZone(gs, gs.zd.zone, gs.zd.zoneType, 0, 0, gs.zd.hwid, gs.zd.hhgt);
    }

    public void GenerateOneZone(GameState gs, Zone zone, ZoneType zoneType, int startx, int starty, int endx, int endy)
    {
        if (gs == null || gs.zd == null || zone == null || zoneType == null)
        {
            return;
        }

        // Clamps the rectangle to the heightmap. endx and endy are exclusive in the loops below,
        // so clamping them to hwid - 1 and hhgt - 1 leaves the last column and row untouched. A
        // rectangle with no width or height after clamping returns.
        if (startx < 0)
        {
            startx = 0;
        }
        if (starty < 0)
        {
            starty = 0;
        }
        if (endx >= gs.zd.hwid)
        {
            endx = gs.zd.hwid - 1;
        }
        if (endy >= gs.zd.hhgt)
        {
            endy = gs.zd.hhgt - 1;
        }
        if (endx <= startx || endy <= starty)
        {
            return;
        }
        // The wall hill width needs the concrete UnityZoneGenService, so any other service
        // implementation stops generation here.
        UnityZoneGenService unityZoneGenService = gs.fact.GetInstance<IZoneGenService>() as UnityZoneGenService;
        if (unityZoneGenService == null)
        {
            return;
        }
        int wallHillWidth = unityZoneGenService.GetWallHillWidth(gs);
        int width = endx - startx;
        int height = endy - starty;
        int awid = gs.zd.awid;
        int ahgt = gs.zd.ahgt;
        // Mixing in the world seed divided by 7 makes the same zone differ between worlds while
        // staying repeatable within one world.
        MyRandom myRandom = new MyRandom(zone.Seed + ((WorldStub)gs.zd.world).Seed / 7);
        float amplitudeScale = 1f;
        amplitudeScale *= zone.HillAmplitudeScale;
        amplitudeScale *= zoneType.HillAmplitudeScale;
        // The combined zone and zone-type scales are floored at 0.1, so detail never vanishes
        // completely. For example, 0.5 * 0.1 = 0.05 becomes 0.1.
        if (amplitudeScale < 0.1f)
        {
            amplitudeScale = 0.1f;
        }
        float frequencyScale = 1f;
        frequencyScale *= zone.HillFrequencyScale;
        frequencyScale *= zoneType.HillFrequencyScale;
        if (frequencyScale < 0.1f)
        {
            frequencyScale = 0.1f;
        }
        NoiseService noiseService = gs.fact.GetInstance<NoiseService>();
        float minAmplitudeFactor = 0.45f;
        float maxAmplitudeFactor = 0.55f;
        float minDensityFactor = 0.45f;
        float maxDensityFactor = 0.55f;
        float sizeRatio = 1f;
        // Noise grids are at least 513 square and grow to the rectangle's longer side, so they
        // cover every i, j used below. For example, a side of 1026 gives sizeRatio 2 and
        // multiplies the density by sqrt(2).
        int size = 513;
        int largestSide = Math.Max(width, height);
        if (largestSide > 513)
        {
            sizeRatio = (float)(1f * largestSide / 513f);
            size = largestSide;
        }
        // Base amplitude grows with grid size and frequencyScale: at size 513 and scale 1 it is
        // 513 * 0.1 * 0.25 = 12.825. Base density at ratio 1 is 0.017 * 0.9 = 0.0153.
        float baseAmplitude = size * frequencyScale * 0.1f;
        float baseDensity = 0.017f * (float)Math.Sqrt((double)sizeRatio);
        baseAmplitude *= 0.25f;
        baseDensity *= 0.9f;
        float persistence = 0.6f;
        float octaveDensity = baseDensity;
        float amplitude = baseAmplitude;
        int numOctaves = 4;
        float startValueBase = 0.1f;
        int noiseSeed = zone.Seed + 34543;
        // Amplitude and density each have a one-in-three chance of being cut to 45–55% of their
        // base for this layer.
        if (myRandom.Next() % 3 == 0)
        {
            amplitude = (float)(baseAmplitude * MathUtils.FloatRange(minAmplitudeFactor, maxAmplitudeFactor, myRandom));
        }
        if (myRandom.Next() % 3 == 0)
        {
            octaveDensity = (float)(baseDensity * MathUtils.FloatRange((double)minDensityFactor, (double)maxDensityFactor, myRandom));
        }
        float namestartval = (float)(startValueBase * MathUtils.FloatRange(0.5, 1.5, myRandom));
        if (UnityZoneGenService.WorldGenTest)
        {
            octaveDensity *= 1.05f;
            persistence *= 1.05f;
        }
        // Hills layer. Its negative values are quartered later, so valleys stay shallower than
        // peaks.
        float[,] hills = noiseService.Perlin(gs, (double)persistence, (double)amplitude, (double)octaveDensity, numOctaves, noiseSeed, size, size, (double)namestartval, 0, 0);
        // Density resets for each later layer, but amplitude carries over from the previous layer
        // unless it is rerolled.
        octaveDensity = baseDensity * 1.2f;
        if (myRandom.Next() % 3 == 0)
        {
            amplitude = (float)(baseAmplitude * MathUtils.FloatRange(minAmplitudeFactor, maxAmplitudeFactor, myRandom));
        }
        if (myRandom.Next() % 3 == 0)
        {
            octaveDensity = (float)(baseDensity * MathUtils.FloatRange((double)minDensityFactor, (double)maxDensityFactor, myRandom));
        }
        namestartval = (float)(startValueBase * MathUtils.FloatRange(0.5, 1.5, myRandom));
        // Spikes layer with its own seed offset, later scaled by the zone type's spikiness
        // multiplier.
        float[,] spikes = noiseService.Perlin(gs, (double)persistence, (double)amplitude, (double)octaveDensity, numOctaves, noiseSeed / 6 + 21412, size, size, (double)namestartval, 0, 0);
        octaveDensity = baseDensity * 1.2f;
        if (myRandom.Next() % 3 == 0)
        {
            amplitude = (float)(baseAmplitude * MathUtils.FloatRange(minAmplitudeFactor, maxAmplitudeFactor, myRandom));
        }
        if (myRandom.Next() % 3 == 0)
        {
            octaveDensity = (float)(baseDensity * MathUtils.FloatRange((double)minDensityFactor, (double)maxDensityFactor, myRandom));
        }
        namestartval = (float)(startValueBase * MathUtils.FloatRange(0.5, 1.5, myRandom));
        // Dips layer. Its negative values are zeroed later, so dips only ever lower the terrain.
        float[,] dips = noiseService.Perlin(gs, (double)persistence, (double)amplitude, (double)octaveDensity, numOctaves, noiseSeed + 143324, size, size, (double)namestartval, 0, 0);
        float roadNoisePersistence = 0.1f;
        float roadNoiseAmplitude = 0.1f;
        float roadNoiseDensity = 0.05f;
        int roadNoiseOctaves = 2;
        int roadNoiseSeed = noiseSeed + 234;
        // Low-amplitude noise that jitters the road distance, making the fade edge around roads
        // irregular.
        float[,] roadNoise = noiseService.Perlin(gs, (double)roadNoisePersistence, (double)roadNoiseAmplitude, (double)roadNoiseDensity, roadNoiseOctaves, roadNoiseSeed, size, size, 0.0, 0, 0);
        float[,,] alphas = gs.zd.alphas;
        // Floor for the road damping factor, set to half the zone type's road-affected percentage.
        float minRoadFactor = gs.zd.zoneType.RoadAffectedByDetailsPercent * 0.5f;
        float spikiness = 1f * gs.zd.zoneType.TerrainDetailSpikinessMult;
        // Random fade distance in cells over which detail grows back away from roads.
        int roadFadeDistance = MathUtils.IntRange(15, 26, myRandom);
        int cellCount = 0;
        int otherZoneCount = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // Reshapes the noise grids in place: negative hills and spikes are quartered and
                // negative dips are set to 0.
                if (hills[i, j] < 0f)
                {
                    hills[i, j] /= 4f;
                }
                if (dips[i, j] < 0f)
                {
                    dips[i, j] = 0f;
                }
                if (spikes[i, j] < 0f)
                {
                    spikes[i, j] /= 4f;
                }
                spikes[i, j] *= spikiness;
                int x = i + startx;
                int y = j + starty;
                float roadFactor = 1f;
                // Cells whose channel-2 alpha exceeds 0.12 count as road and get a factor of 0.
                // Other cells fade linearly with distance, so a fade of 20 and a distance of 5
                // give 0.25. A failing distance lookup is logged and leaves the factor at 1.
                if (alphas[x, y, 2] > 0.12f)
                {
                    roadFactor = 0f;
                }
                else
                {
                    try
                    {
                        float distanceToRoad = gs.zd.GetDistanceToRoad(x, y);
                        distanceToRoad *= (1f + roadNoise[i, j]);
                        if (distanceToRoad < (float)roadFadeDistance)
                        {
                            roadFactor = distanceToRoad / (float)roadFadeDistance;
                            if (UnityZoneGenService.WorldGenTest)
                            {
                                distanceToRoad *= 0.75f;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.Log("Got EXC: " + ex.Message);
                    }
                }
                if (roadFactor > 1f)
                {
                    roadFactor = 1f;
                }
                // Factors below the floor are raised to it, except that exactly 0 becomes a fifth
                // of it. For example, a floor of 0.2 turns 0.1 into 0.2 and 0 into 0.04.
                if (roadFactor < minRoadFactor)
                {
                    if (roadFactor <= 0f)
                    {
                        roadFactor = minRoadFactor / 5f;
                    }
                    else
                    {
                        roadFactor = minRoadFactor;
                    }
                }
                // Searches a 17 x 17 window for the nearest cell of a different world zone, and
                // the bounds test keeps the window inside the array. A neighbour 4 cells away
                // gives (4/8)^2 = 0.25, which softens detail along zone borders.
                int margin = 8;
                if (x >= margin && x < gs.zd.hwid - margin - 1 && y >= margin && y <= gs.zd.hhgt - margin - 1)
                {
                    double minDistance = 1000.0;
                    int zoneId = gs.zd.worldZoneIds[x, y];
                    for (int k = x - margin; k <= x + margin; k++)
                    {
                        for (int l = y - margin; l <= y + margin; l++)
                        {
                            if (gs.zd.worldZoneIds[k, l] != zoneId)
                            {
                                double distance = Math.Sqrt((double)((k - x) * (k - x) + (l - y) * (l - y)));
                                if (distance < minDistance)
                                {
                                    minDistance = distance;
                                }
                            }
                        }
                    }
                    if (minDistance < (double)margin)
                    {
                        roadFactor *= (float)Math.Pow(minDistance / (double)margin, 2.0);
                    }
                }
                float dip = dips[i, j];
                float wallDistance = 100f;
                // In world-gen test mode, cells owned by another zone with an id above 1 are
                // skipped.
                if (UnityZoneGenService.WorldGenTest)
                {
                    if (gs.zd.wallHillHeights[x, y] > 0f)
                    {
                        wallDistance = 0f;
                    }
                    cellCount++;
                    if (gs.zd.worldZoneIds[x, y] != zone.Id && gs.zd.worldZoneIds[x, y] > 1)
                    {
                        otherZoneCount++;
                        continue;
                    }
                }
                else
                {
                    float relX = 1f * i / (float)gs.zd.hwid;
                    float relY = 1f * j / (float)gs.zd.hhgt;
                    wallDistance = gs.zd.DistanceToWallCenter(relX, relY);
                }
                // Hills plus spikes minus dips, scaled by the clamped amplitude scale and the edge
                // adjustment. The noise is indexed locally by i, j, while heights use the offset
                // x, y.
                float delta = amplitudeScale * (hills[i, j] + spikes[i, j] - dip);
                delta *= gs.zd.EdgeHeightmapAdjustPercent(gs, i, j);
                float[,] heights = gs.zd.heights;
                // Adds to heights in place, so running this twice stacks the detail.
                heights[x, y] += delta * roadFactor;
            }
        }
    }
}
