using Domain;
using Domain.Rpg;

/// <summary>
/// Smooths roads and their edges on a small scale: every cell on or within MaxDistance cells of
/// a road takes the mean height of its 3 x 3 neighbourhood, which removes the steps left where
/// roads, bridges and ramps meet the ground.
/// </summary>
public class SmoothRoadEdgesZoneGen : IZoneGenerator
{
	public const float MaxDistance = 4f;

	public SmoothRoadEdgesZoneGen()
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
		float[,] smoothed = (float[,])gs.zd.heights.Clone();
		for (int x = 0; x < w; x++)
		{
			for (int y = 0; y < h; y++)
			{
				if (gs.zd.GetDistanceToRoad(x, y) > MaxDistance)
				{
					continue;
				}
				smoothed[x, y] = gs.zd.GetAverageHeightNear(x, y, 1);
			}
		}
		gs.zd.heights = smoothed;
	}
}
