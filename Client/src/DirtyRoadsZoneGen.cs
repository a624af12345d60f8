using UnityEngine;
using Domain;
using Domain.Rpg;

//You can generate your own zones like this, after the benchmark zones
public class DirtyRoadsZoneGen : Domain.Rpg.IZoneGenerator
{
    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null || gs.zd.zone == null)
            return;
        
        // A fixed offset on the zone seed keeps each zone's dirt pattern repeatable while
        // differing from other generators that use the same seed.
        MyRandom rand = new MyRandom(gs.zd.zone.Seed + 724334);//arbitrary number to shift random

        float period = 0.3f;//perlin noise period
		float startAmplitude = gs.zd.awid * 0.6f * (float)MathUtils.FloatRange(0.5,1.5, rand);//high amplitude at first = a few big humps
        float persistence = 1.2f;//supposed to be in range 0-1 but higher = more bumpy
        int octaves = 2;//1 = just average height

		float DirtyThreshold = 0.6f; //the value that alphamap layer 2 has to have before we put "dirty roads" on it
		float MaxDirty = 0.4f; //During the random dirty-road generator below we never allow more dirt than this amount per mapped coordinate, but this can never exceed 1
		float MaxAll = (float)MathUtils.FloatRange(0.7, 0.9, rand); //But we limit the sum of both dirt values to this amount everywhere

        //generate heightmap
        Services.NoiseService noise = gs.fact.GetInstance<Services.NoiseService>();
        float amplitude = startAmplitude * (float)MathUtils.FloatRange(1, 2, rand);
        float[,] heightmap1 = noise.Perlin(gs, period, amplitude, persistence, octaves, rand.Next(), gs.zd.awid, gs.zd.ahgt, 0, 0, 0);

        amplitude = startAmplitude * (float)MathUtils.FloatRange(0.3, 0.7, rand);
        float[,] heightmap2 = noise.Perlin(gs, period, amplitude, persistence * 0.7f, octaves, rand.Next(), gs.zd.awid, gs.zd.ahgt, 0, 0, 0);

        for (int x=0; x<gs.zd.awid; x++)
            for (int y=0; y<gs.zd.ahgt; y++)
            {
				// Only cells where layer 2 already reaches the threshold get dirt; all others keep
				// their alphas untouched.
				if(gs.zd.alphas[x,y,2] < DirtyThreshold)
					continue;

				float dirt1 = Mathf.Clamp(heightmap1[x, y], 0f, MaxDirty);
				float dirt2 = Mathf.Clamp(heightmap2[x, y], 0f, MaxDirty);
				float dirtSum = dirt1 + dirt2;
				// With MaxDirty at 0.4 the sum is at most 0.8, so scaling only happens when MaxAll
				// is drawn below that.
				if(dirtSum > MaxAll)
				{
					// Both values are scaled by the same factor, keeping their ratio: 0.4 and 0.4
					// with MaxAll 0.7 become 0.35 each.
					dirt1 /= dirtSum / MaxAll;
					dirt2 /= dirtSum / MaxAll;
					dirtSum = MaxAll;
				}
				gs.zd.ClearAlphasAt(gs, x,y);
				// The three written layers add up to exactly 1.
				gs.zd.alphas[x,y,2] = 1.0f - dirtSum;
				gs.zd.alphas[x,y,1] = dirt1;
				gs.zd.alphas[x,y,0] = dirt2;
            }
    }
}
