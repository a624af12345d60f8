/*
 * Paints the terrain splat weights of steep cells in a zone's heightmap, blending four alpha
 * layers by slope. Generate covers the whole zone data grid and hands off to GenerateOne, which
 * clamps the rectangle, seeds a random generator from the zone and walks every cell in it. Each
 * qualifying cell gets base, cleft and steep weights from its steepness, a cleft boost when the
 * ground around it is higher, random jitter and normalization, and the result is written into
 * gs.zd.alphas. It also sets gs.zd.UseCleftDirt, which AddSteepnessStreaksZoneGen reads.
 */
using System;
using Domain;
using Domain.Rpg;
using UnityEngine;

// AddSteepnessSplatsZoneGen
public class AddSteepnessSplatsZoneGen : IZoneGenerator
{
    /// <summary>
    /// Runs over the full zone grid. GenerateOne clamps hwid and hhgt to the last valid index, so
    /// the edge row and column are included.
    /// </summary>
    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null)
        {
            return;
        }
        this.GenerateOne(gs, gs.zd.zone, gs.zd.zoneType, 0, 0, gs.zd.hwid, gs.zd.hhgt);
    }

    /// <summary>
    /// Returns without changes on any missing input or on an empty or inverted rectangle. That
    /// check runs before clamping, so a rectangle can still shrink to a single row or column once
    /// it is clamped.
    /// </summary>
    public void GenerateOne(GameState gs, Zone zone, ZoneType zoneType, int startx, int starty, int endx, int endy)
    {
        if (gs == null || gs.zd == null || gs.data == null || zone == null || zoneType == null ||
            startx >= endx || starty >= endy)
        {
            return;
        }
        float[,,] alphas = gs.zd.alphas;
        // Limits both corners to valid heightmap indices, because the loops below treat endx and
        // endy as inclusive.
        startx = MathUtils.Clamp(0, startx, gs.zd.hwid - 1);
        endx = MathUtils.Clamp(0, endx, gs.zd.hwid - 1);
        starty = MathUtils.Clamp(0, starty, gs.zd.hhgt - 1);
        endy = MathUtils.Clamp(0, endy, gs.zd.hhgt - 1);
        // Seeded from the zone's seed and id, so the same zone gets the same splats each run. The
        // order of draws below is part of the result, so adding, removing or reordering any
        // myRandom call changes every later cell.
        MyRandom myRandom = new MyRandom(zone.Seed + zone.Id + 99434);
        gs.zd.UseCleftDirt = false;
        // Nine draws in ten turn on the ring sampling further down that boosts cleft weight in
        // hollows, and world-gen test mode always turns it on.
        if ((myRandom.Next() % 10 != 0) || UnityZoneGenService.WorldGenTest)
        {
            gs.zd.UseCleftDirt = true;
        }
        int cleftBias = 0;
        if (1.0 + myRandom.NextDouble() < 0.10000000149011612)
        {
            cleftBias = 1;
        }
        // Divides the water height by the terrain's vertical size to give the same units as the
        // heights array it is compared to.
        float waterLevel = gs.zd.WaterHeight / gs.zd.size.Y;
        // Per-zone odds and range for the random cleft surge near the end of each cell:
        // chancePart2 is the probability and chancePart3..chancePartMax is the amount added.
        float chancePart2 = MathUtils.FloatRange(0.03999999910593033, 0.20000000298023224, myRandom);
        float chancePart3 = MathUtils.FloatRange(0.10000000149011612, 0.5, myRandom);
        float chancePartMax = MathUtils.FloatRange(0.6000000238418579, 0.8999999761581421, myRandom);
        int cellCount = 0;
        int otherZoneCount = 0;
        int ownZoneCount = 0;
        for (int x = startx; x <= endx; x++)
        {
            for (int y = starty; y <= endy; y++)
            {
                // In world-gen test mode the water check is skipped, and cells whose world zone id
                // differs from this zone are skipped instead. The counters only tally those cases.
                if (UnityZoneGenService.WorldGenTest)
                {
                    cellCount++;
                    if (gs.zd.worldZoneIds[x, y] != zone.Id)
                    {
                        otherZoneCount++;
                        continue;
                    }
                    ownZoneCount++;
                }
                else if (gs.zd.heights[x, y] < waterLevel)
                {
                    continue;
                }
                float steepness = gs.zd.GetSteepness((float)y, (float)x);
                float existingAlpha = alphas[x, y, 2];
                // A cell that already has road weight in channel 2 is repainted only when its
                // slope is at least 1.5 times the texture threshold. Flatter road cells keep their
                // existing alphas.
                if (existingAlpha <= 0f || steepness >= (gs.zd.MinSteepnessForTexture * 1.5f))
                {
                    if (steepness >= gs.zd.MinSteepnessForTexture)
                    {
                        float variedSteepness = steepness * MathUtils.FloatRange((double)0.800000011920929, 1.0, myRandom);
                        // Worked example with threshold 30 and variedSteepness 40: base = 1 -
                        // 10*0.05 = 0.5, cleft = 1 - |40-45|*0.15 = 0.25, steep = 0.03*10 = 0.3.
                        // Base fades as slope rises, cleft peaks 15 above the threshold and steep
                        // grows with slope. Each weight is clamped to 0..1.
                        float baseWeight = MathUtils.Clamp(0f, 1f - Math.Abs(variedSteepness - gs.zd.MinSteepnessForTexture) * 0.05f, 1f);
                        float cleftWeight = MathUtils.Clamp(0f, 1f - Math.Abs(variedSteepness - (gs.zd.MinSteepnessForTexture + 15)) * 0.15f, 1f);
                        float steepWeight = MathUtils.Clamp(0f, 0.03f * Math.Abs(variedSteepness - gs.zd.MinSteepnessForTexture), 1f);
                        // One in five cells with any steep weight get an extra random cleft share
                        // of up to 0.6.
                        if (steepWeight > 0f && myRandom.NextDouble() < 0.20000000298023224)
                        {
                            cleftWeight += MathUtils.FloatRange(0.0, 0.6000000238418579, myRandom);
                        }
                        float randomSpread = 0.2f;
                        // Each weight is jittered on its own by up to 20% either way, which breaks
                        // up uniform bands.
                        baseWeight *= MathUtils.FloatRange((1f - randomSpread), (1f + randomSpread), myRandom);
                        cleftWeight *= MathUtils.FloatRange((1f - randomSpread), (1f + randomSpread), myRandom);
                        steepWeight *= MathUtils.FloatRange((1f - randomSpread), (1f + randomSpread), myRandom);
                        if (gs.zd.UseCleftDirt)
                        {
                            // Counts how many of 100 evenly spaced points on a small ring around
                            // the cell are higher than the centre by more than extraHeight. A cell
                            // with mostly higher ground around it is treated as a cleft.
                            float centerHeight = gs.zd.SampleHeight((float)y, 1000f, (float)x);
                            int sampleCount = 100;
                            // Half the samples are needed, plus one when cleftBias is set. For
                            // example, with 50 needed and 60 higher, the cell gets a base boost
                            // and then 10 times a random 0..0.1.
                            int neededHigher = sampleCount / 2 + cleftBias;
                            int higherCount = 0;
                            float extraHeight = 0.1f / gs.zd.size.Y;
                            float sampleRadius = 1.3f / (float)gs.zd.awid;
                            for (int k = 0; k < sampleCount; k++)
                            {
                                float dirX = Mathf.Cos(6.2831855f * k / (float)sampleCount);
                                float dirY = Mathf.Sin(6.2831855f * k / (float)sampleCount);
                                float sampleX = (float)x + sampleRadius * dirX;
                                float sampleY = (float)y + sampleRadius * dirY;
                                float sampleHeight = gs.zd.SampleHeight(sampleY, 1000f, sampleX);
                                if (sampleHeight > centerHeight + extraHeight)
                                {
                                    higherCount++;
                                }
                            }
                            if (higherCount >= neededHigher)
                            {
                                cleftWeight += MathUtils.FloatRange((double)0.4, (double)((1f - cleftWeight) * 0.9f), myRandom);
                                cleftWeight += (float)(higherCount - neededHigher) * MathUtils.FloatRange(0.0, 0.10000000149011612, myRandom);
                                // Cleft is capped at 1 here, but later additions can raise it
                                // again before normalization.
                                if (cleftWeight > 1f)
                                {
                                    cleftWeight = 1f;
                                }
                            }
                        }
                        // Rare per-cell cleft surge using the zone-level odds. Base and steep are
                        // halved so that cleft dominates after normalization.
                        if (myRandom.NextDouble() < chancePart2)
                        {
                            cleftWeight += (float)MathUtils.FloatRange((double)chancePart3, (double)chancePartMax, myRandom);
                            baseWeight /= 2f;
                            steepWeight /= 2f;
                        }
                        float roadWeight = 0f;
                        // Scales the weights to sum to 1. For example, 0.5, 0.25 and 0.3 (total
                        // 1.05) become about 0.476, 0.238 and 0.286. If all are 0 they are written
                        // as 0.
                        float total = baseWeight + cleftWeight + steepWeight + roadWeight;
                        if (total > 0f)
                        {
                            baseWeight /= total;
                            cleftWeight /= total;
                            steepWeight /= total;
                            roadWeight /= total;
                        }
                        // Clears the cell's existing alphas first, then writes base to channel 0,
                        // cleft to 1, road to 2 and steep to 3. Road is always 0 here, so any
                        // earlier road weight is removed.
                        gs.zd.ClearAlphasAt(gs, x, y);
                        alphas[x, y, 0] = baseWeight;
                        alphas[x, y, 3] = steepWeight;
                        alphas[x, y, 2] = roadWeight;
                        alphas[x, y, 1] = cleftWeight;
                    }
                }
            }
        }
    }
}
