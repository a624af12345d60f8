using Domain;
using Domain.Rpg;

/// <summary>
/// Blends the ground beside roads into the road: cells up to MaxDistance cells from a road move
/// towards the mean height around them, fully next to the road and less further out. Roads
/// themselves keep their heights.
/// </summary>
public class SmoothRoadEdgesBigZoneGen : IZoneGenerator
{
	public const float MaxDistance = 12f;
	public const int Radius = 3;

	public SmoothRoadEdgesBigZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zd.heights == null)
		{
			return;
		}
		int w = gs.zd.hwid;
		int h = gs.zd.hhgt;
		// Means are taken from the heights before this pass, so the order of cells does not
		// matter.
		float[,] smoothed = (float[,])gs.zd.heights.Clone();
		for (int x = 0; x < w; x++)
		{
			for (int y = 0; y < h; y++)
			{
				float dist = gs.zd.GetDistanceToRoad(x, y);
				if (dist <= 0 || dist > MaxDistance)
				{
					continue;
				}
				float weight = 1 - MathUtils.GetSmoothScalePercent(Radius, MaxDistance, dist);
				float avg = gs.zd.GetAverageHeightNear(x, y, Radius);
				smoothed[x, y] = gs.zd.heights[x, y] * (1 - weight) + avg * weight;
			}
		}
		gs.zd.heights = smoothed;
	}
}
