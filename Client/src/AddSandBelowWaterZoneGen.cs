using System.Linq;
using UnityEngine;

using Domain;
using Domain.Rpg;

public class AddSandBelowWaterZoneGen : IZoneGenerator
{
	public AddSandBelowWaterZoneGen()
  {
  }

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null)
			return;

		// Both values are divided by size.Y so they can be compared directly with the heights
		// array.
		float rate = (gs.zd.FullSandBelowWaterlineNumerator / gs.zd.size.Y);
		float startLine = (gs.zd.WaterHeight - gs.zd.SandBelowWaterLineStartDepth) / gs.zd.size.Y;

		for (int y = 0; y < gs.zd.hwid; y++)
		{
			for (int x = 0; x < gs.zd.hhgt; x++)
			{
				// Strength will be 0 from now to the full line over the FullSandBelowWaterlineNumerator
				// except now it's inverted so that the numbers make more sense
				float str = MathUtils.Clamp(0, 1f - ((gs.zd.heights[y, x] - ((startLine - rate))) / rate), 1f) * .4f;
				if (str <= 0)
					continue;

				// Scale the x/y to the alpha width/height
				// Not going to to an extra get since we ought to know if it isn't UnityZoneData by now
				int alphax = (int)(1 * ((float)(y * gs.zd.awid) / (float)gs.zd.hwid));
				int alphay = (int)(1 * ((float)(x * gs.zd.ahgt) / (float)gs.zd.hhgt));

				// Clear the other layers at this point so grass doesn't grow in the sand
				gs.zd.ClearAlphasAt(gs, alphax, alphay);

				// Just set this layers density directly as if it was the point
				gs.zd.alphas[alphax, alphay, 0] = (1 - str);
				gs.zd.alphas[alphax, alphay, 4] = str;

			}
		}

		// Finally update the alphas to match the local data now in place.
		IZoneGenService genService = gs.fact.GetInstance<IZoneGenService>();
		// Pushed once, after every cell has been written.
		genService.SetAllAlphamaps(gs, gs.zd.alphas);
	}
}
