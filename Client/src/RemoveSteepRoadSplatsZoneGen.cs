/*
 * Removes road texturing from steep ground: each alphamap cell with road weight in channel 2 and a
 * steepness of at least 1.5 times MinSteepnessForTexture is cleared and set fully to base channel
 * 0.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;

public class RemoveSteepRoadSplatsZoneGen : IZoneGenerator
{
    public RemoveSteepRoadSplatsZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null)
            return;

        int awid = gs.zd.awid;
        int ahgt = gs.zd.ahgt;

        float[, ,] alphas = gs.zd.alphas;

        // HaveSetHeights is forced true for the pass and restored afterward, so callers see the
        // flag unchanged.
        bool saveSetHeights = gs.zd.HaveSetHeights;

        gs.zd.HaveSetHeights = true;

        for (int x = 0; x < awid; ++x)
		{
            for (int y = 0; y < ahgt; ++y)
			{
                float xp = 1f * x / gs.zd.hwid;

                float yp = 1f * y / gs.zd.hhgt;

                if (alphas[x,y,2] <= 0)
                    continue;

				float steepness = gs.zd.GetSteepness(y,x);

				if (steepness >= gs.zd.MinSteepnessForTexture * 1.5f)
				{
                    gs.zd.ClearAlphasAt(gs, x, y); //Clears the road
                    gs.zd.alphas[x, y, 0] = 1f;
				}
			}
		}

        gs.zd.HaveSetHeights = saveSetHeights;
	}
}
