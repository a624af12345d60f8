using Domain;
using Domain.Rpg;

/// <summary>
/// Paints the world's ground under water: below the water line part of the base layer's weight
/// goes to dirt, all of it FullSandBelowWaterlineNumerator units down. Generated worlds keep
/// four layers per zone (base, dirt, road, rock), so the lake beds use the dirt layer.
/// </summary>
public class SetWaterSplatmapsZoneGen : IZoneGenerator
{
	public SetWaterSplatmapsZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zd.heights == null || gs.zd.alphas == null || gs.zd.size == null || gs.zd.size.Y <= 0)
		{
			return;
		}
		float water = (gs.zd.WaterHeight - gs.zd.SandBelowWaterLineStartDepth) / gs.zd.size.Y;
		float full = gs.zd.FullSandBelowWaterlineNumerator / gs.zd.size.Y;
		int w = System.Math.Min(gs.zd.hwid, gs.zd.awid);
		int h = System.Math.Min(gs.zd.hhgt, gs.zd.ahgt);
		for (int x = 0; x < w; x++)
		{
			for (int y = 0; y < h; y++)
			{
				float depth = water - gs.zd.heights[x, y];
				if (depth <= 0 || gs.zd.alphas[x, y, 2] > 0)
				{
					continue;
				}
				float share = MathUtils.Clamp(0f, depth / full, 1f);
				float moved = gs.zd.alphas[x, y, 0] * share;
				gs.zd.alphas[x, y, 0] -= moved;
				gs.zd.alphas[x, y, 1] += moved;
			}
		}
	}
}
