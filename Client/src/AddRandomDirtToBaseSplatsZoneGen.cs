/*
 * Mixes noisy patches of alpha layers 1 and 3 into base layer 0 over a rectangle of the splat map.
 * GenerateOne builds one Perlin map per layer, seeded from the zone seed and the layer index. For
 * each cell it then moves the absolute noise value out of layer 0 into the target layer, doubling
 * the amount on wall hills. Generate applies this to the whole zone.
 */
using Domain.Rpg;
using Services;
using Services.Rpg;
using Domain;
using System;
using System.Collections.Generic;

public class AddRandomDirtToBaseSplatsZoneGen : IZoneGenerator
{
    public AddRandomDirtToBaseSplatsZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null || gs.zd.alphas == null || gs.zd.world == null || gs.zd.zone == null || gs.zd.zoneType == null) { return; }
        GenerateOne (gs, gs.zd.zone, gs.zd.zoneType, 0, 0, gs.zd.hwid, gs.zd.hhgt);
    }
    public void GenerateOne(GameState gs, Zone zone, ZoneType zoneType, int startx, int starty, int endx, int endy) {
        if (gs == null || gs.zd == null || gs.zd.alphas == null || zone == null || zoneType == null || endx <= startx || endy <= starty) { return; }
        int width = endx - startx;
        int height = endy - starty;
        // The noise map is square and at least 513 on a side, so the x - startx and y - starty
        // lookups below stay inside it.
        int maxRes = Math.Max(Math.Max(width, height), 513);
        int[] alphaLayers = new int[] { 1, 3 };
        List<float[,]> layersVals = new List<float[,]> ();
        Services.NoiseService noiseService = gs.fact.GetInstance<NoiseService> ();
        for (int n = 0; n < alphaLayers.Length; n++) {
            MyRandom rand = new MyRandom(zone.Seed % 23463321 + n  * 10293 + n * n  * 32123);
            float size = MathUtils.FloatRange (maxRes * 0.8f, maxRes * 0.15f, rand);
            float multiplier = (float)MathUtils.FloatRange (0.4f, 0.7f, rand);
            double wd = MathUtils.FloatRange (0.3f, 0.5f, rand);
            int octaves = 2;
            // About one layer in ten gets a third octave.
            if (rand.NextDouble() < 0.1f) { octaves = 3; }
            float[,] vals = noiseService.Perlin (gs, wd, size, multiplier, octaves, rand.Next(), maxRes, maxRes);
            layersVals.Add (vals);
        }
        if (layersVals.Count != alphaLayers.Length) { return; }
        IZoneGenService gen = gs.fact.GetInstance<IZoneGenService> ();
        for (int n = 0; n < alphaLayers.Length; n++)
        {
            float[,] vals = layersVals[n];
            int layer = alphaLayers [n];
            for (int x = startx; x < endx; x++) {
                for (int y = starty; y < endy; y++) {
                    // When UnityZoneGenService.WorldGenTest is set, only this zone's cells with no
                    // world location within 3 are touched.
                    if (UnityZoneGenService.WorldGenTest) {
                        if (gs.zd.worldZoneIds [x, y] != zone.Id) { continue; }
                        Location l = gen.FindWorldLocation(gs, x, y, 3);
                        if (l != null) { continue; }
                    }
                    float cbase = gs.zd.alphas [x, y, 0];
                    float m = Math.Abs(vals [x-startx, y-starty]);
                    if (gs.zd.wallHillHeights [x, y] > 0) {
                        m *= 2;
                    }
                    // Capping at the base value keeps layer 0 from going negative; for example,
                    // base 0.5, layer 0.8 and noise 0.6 move 0.5, leaving base 0 and the layer at
                    // 1.3.
                    if (m > cbase) { m = cbase; }
                    gs.zd.alphas [x, y, 0] -= m;
                    gs.zd.alphas [x, y, layer] += m;
                    // Overflow above 1 goes back to layer 0; continuing the example, the base
                    // becomes 0.3 and the layer 1, so the pair still sums to 1.3.
                    if (gs.zd.alphas [x, y, layer] > 1) {
                        float diff = gs.zd.alphas [x, y, layer] - 1;
                        gs.zd.alphas [x, y, 0] = diff;
                        gs.zd.alphas [x, y, layer] = 1;
                    }
                }
            }
        }
    }
}
