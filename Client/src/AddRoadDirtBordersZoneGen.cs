/*
 * Paints dirt into alpha layer 1 in a thin border beside roads. A seeded Perlin mask sets how far
 * from the road the border reaches in each cell, clamped between maskPercent and 6. Each cell
 * within that reach that is not already marked in layer 2 loses a random share of every alpha
 * layer, and that share moves into layer 1.
 */
using Domain.Rpg;
using Services;
using Domain;
using System;

public class AddRoadDirtBordersZoneGen : IZoneGenerator
{
    public AddRoadDirtBordersZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null) { return; }
        GenerateOne (gs, gs.zd.zone, gs.zd.zoneType, 0, 0, gs.zd.hwid, gs.zd.hhgt);
    }
    public void GenerateOne(GameState gs, Zone zone, ZoneType zoneType, int startx, int starty, int endx, int endy) {
        if (gs == null || gs.fact == null || gs.zd == null || gs.zd.alphas == null || zone == null || zoneType == null || startx >= endx || starty >= endy) { return; }
        int width = endx - startx + 1;
        int height = endy - starty + 1;
        // Overall strength combines the base percent with the zone and zone-type scales; zero or
        // less disables the pass.
        float strs = gs.zd.RoadBorderBaseDirtPercent * zone.RoadBorderDirtScale * zoneType.RoadBorderDirtScale;
        if (strs <= 0) { return; }
        // The seed mixes world and zone ids and seeds, so each zone gets its own pattern.
        MyRandom rand = new MyRandom(gs.zd.world.Id * 324 + gs.zd.world.Seed / 19 + zone.Id * 23 + zone.Seed + 44663);
        float maskPercent = MathUtils.FloatRange (1, 2, rand);
        float multiplier = MathUtils.FloatRange (0.2f, 0.4f, rand);
        float size = MathUtils.FloatRange (0.3f, 1.5f, rand) * (width + height) / (1 + 3 + 11);
        float amplitude = MathUtils.FloatRange (0.8f, 1.2f, rand) * 8f;
        NoiseService n = gs.fact.GetInstance<NoiseService> ();
        float[,] maskMap = n.Perlin (gs, multiplier, size, amplitude, 2, zone.Id * 237 + zone.Seed / 13, width, height);
        float scaleMax = (float)MathUtils.FloatRange (0.3, 0.6f, rand);
        float scaleBase = 3;
        if (rand.NextDouble() < 0.2f) {
            scaleBase--;
        }
        for (int n2 = 0; n2 < 4; n2++) {
            if (rand.NextDouble() < 0.3) {
                scaleBase += 1;
            } else {
                break;
            }
        }
        for (int x = startx; x < endx; x++) {
            for (int y = starty; y < endy; y++) {
                if (UnityZoneGenService.WorldGenTest && gs.zd.worldZoneIds [x, y] != zone.Id) { continue; }
                float curVal = gs.zd.alphas [x, y, 2];
                // Cells already marked in alpha layer 2 are left alone.
                if (curVal > 0) { continue; }
                // Per-cell reach comes from the mask, clamped between maskPercent and 6.
                scaleBase = MathUtils.Clamp (maskPercent, Math.Abs(maskMap [x - startx, y - starty]), 6);
                float dist = gs.zd.GetDistanceToRoad(x, y);
                if (dist >= Math.Max(maskPercent, scaleBase)) { continue; }
                // Cells at zero distance from a road are skipped.
                if (dist <= 0) { continue; }
                float distPer = (float)Math.Pow (1f - dist / scaleBase, 0.2);
                if (dist <= 10) { distPer = 1f; }
                float roadDist = gs.zd.GetDistanceToRoad (x, y);
                float firstPer = 1f - MathUtils.GetSmoothScalePercent (0, scaleBase, roadDist);
                float t = (float)Math.Pow (firstPer, 0.25);
                if (roadDist <= 1.5f) {
                    t = Math.Max (t, (2 - roadDist) / 2);
                }
                t = 1;
                // Strength is drawn between strs * (1 - scaleMax) and strs and capped at 0.75. It
                // is scaled up when the reach exceeds 3, then capped at 0.9; for example, 0.4 with
                // reach 4 becomes 1.712 and is clamped to 0.9.
                float per = distPer * MathUtils.FloatRange(strs * (1 - scaleMax), strs * 1, rand);
                per *= t;
                per = MathUtils.Clamp (0, per, 0.75f);
                if (scaleBase > 3) { per *= 1.07f * scaleBase; }
                per = MathUtils.Clamp (0, per, 0.9f);
                // Scaling all eight layers by (1 - per) and adding per to layer 1 keeps a layer
                // total of 1 unchanged; for example, per 0.3 keeps 70% of each layer and adds 0.3
                // dirt.
                for (int n3 = 0; n3 < 8; n3++) {
                    gs.zd.alphas [x, y, n3] *= (1f - per);
                }
                gs.zd.alphas [x, y, 1] += per;
            }
        }
    }
}
