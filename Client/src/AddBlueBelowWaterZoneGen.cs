/*
 * Gives each heightmap cell below the water level full splat channel 5 and clears its other
 * layers. Cells that already have mud (channel 2), or that lie within two cells of a road, are
 * left alone.
 */
using Domain;
using Domain.Rpg;

public class AddBlueBelowWaterZoneGen : IZoneGenerator
{
	public AddBlueBelowWaterZoneGen ()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null)
		{
			return;
		}

		// Both values are divided by size.Y, which puts them on the same 0..1 scale as the stored
		// heights.
		var maxHeight = gs.zd.FullSandBelowWaterlineNumerator / gs.zd.size.Y;
		var waterHeight = (gs.zd.WaterHeight - gs.zd.SandBelowWaterLineStartDepth) / gs.zd.size.Y;

		for (var hx = 0; hx < gs.zd.hwid; hx++)
		{
			for (var hy = 0; hy < gs.zd.hhgt; hy++)
			{
				// This is positive only when the cell lies below waterHeight. For example,
				// maxHeight 0.1, waterHeight 0.5 and height 0.45 give 0.5.
				var percent = MathUtils.Clamp
					(0, 1f - (gs.zd.heights [hx, hy] - (waterHeight - maxHeight)) / maxHeight, 1);

				if (percent <= 0)
				{
					continue;
				}

				percent = 1;

				int ax = (int)(1f * hx * gs.zd.awid / gs.zd.hwid);
				int ay = (int)(1f * hy * gs.zd.ahgt / gs.zd.hhgt);

				var splat2 = gs.zd.alphas [ax, ay, 2];

				if (splat2 > 0 || gs.zd.GetDistanceToRoad(ax, ay) <= 2)
				{
					continue;
				}

				var splat0 = gs.zd.alphas [ax, ay, 0];
				gs.zd.ClearAlphasAt (gs, ax, ay);

				// Because percent is forced to 1, any splat0 above 0 becomes 0, so channel 5 takes
				// the place of channel 0.
				if (percent < 1 - splat0)
				{
					percent = 1 - splat0;
				}
				else if (percent > 1 - splat0)
				{
					splat0 = 1 - percent;
				}

				gs.zd.alphas [ax, ay, 0] = splat0;
				gs.zd.alphas [ax, ay, 5] = percent;
			}
		}
	}
}
