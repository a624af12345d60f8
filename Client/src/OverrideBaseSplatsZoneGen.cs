/*
 * Moves part of the base-texture weight (alpha channel 0) of randomly chosen cells into override
 * channel 6 or 7, picked by weighted chance from currOverrides. Every random stream is seeded from
 * the zone seed, so a zone always gets the same pattern.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;

public class OverrideBaseSplatsZoneGen : IZoneGenerator
{
    public OverrideBaseSplatsZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null || gs.zd.currOverrides == null)
            return;

		float overrideScaleSum = 0;

		foreach (ZoneOverride ov in gs.zd.currOverrides)
			overrideScaleSum += ov.Scale;


		if (overrideScaleSum <= 0)
			return;

		MyRandom r = new MyRandom(gs.zd.zone.Seed + 75431);

		for (int x = 0; x < gs.zd.awid; ++x)
		{
			for (int y = 0; y < gs.zd.ahgt; ++y)
			{
				if (r.NextDouble() > gs.zd.OverrideTerrainChance * overrideScaleSum)
					continue;

                MyRandom r2 = new MyRandom(gs.zd.zone.Seed + 5421 +13 * x + 29 * y);
                int overrideIdx = -1;
                // Weighted pick: with scales 1 and 3 and a cutoff of 2.5, subtracting 1 leaves 1.5
                // and subtracting 3 leaves -1.5, so index 1 is chosen and channel 7 is written.
                float nextCutoff = MathUtils.FloatRange(0, overrideScaleSum, r2);

                for (int i=0; i < gs.zd.currOverrides.Count; ++i)
				{
					ZoneOverride ov = gs.zd.currOverrides[i];

                    nextCutoff -= ov.Scale;

                    if (nextCutoff <= 0)
                    {
                        overrideIdx = i;
                        break;
                    }
                }

                if (overrideIdx >= 0 &&  overrideIdx < gs.zd.MaxOverrideZones)
                {
                    int idx = overrideIdx+6;
                    float restAvailAlpha = gs.zd.alphas[x, y, 0];
                    // Half to all of channel 0's weight moves, so the cell's total is unchanged:
                    // 0.8 with a factor of 0.75 puts 0.6 in the override channel and leaves 0.2.
                    float toAlloc = MathUtils.FloatRange(0.5, 1.0, r2) * restAvailAlpha;

                    gs.zd.alphas[x, y, idx] = toAlloc;
                    gs.zd.alphas[x, y, 0] -= toAlloc;
                }
			}
        }

	}
}
