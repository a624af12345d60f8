/*
 * Clears every alphamap cell and sets base channel 0 to full weight, so each cell starts entirely
 * on the base texture.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;

public class ResetSplatmapsZoneGen : IZoneGenerator
{
    public ResetSplatmapsZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null)
            return;

        int awid = gs.zd.awid;
        int ahgt = gs.zd.ahgt;

		for (int y = 0; y < ahgt; ++y)
		{
			for (int x = 0; x < awid; ++x)
			{
                gs.zd.ClearAlphasAt(gs, x, y);

                gs.zd.alphas[x, y, 0] = 1f;
			}
        }
	}
}
