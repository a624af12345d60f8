using Domain;
using Domain.Rpg;

/// <summary>
/// A last light smoothing of the whole heightmap: each cell moves half way to the mean of its
/// 3 x 3 neighbourhood, taking the sharp single-cell spikes out of the noise and cuts.
/// </summary>
public class SmoothFinalZoneGen : IZoneGenerator
{
	public const float Strength = 0.5f;

	public SmoothFinalZoneGen()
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
		float[,] smoothed = new float[w, h];
		for (int x = 0; x < w; x++)
		{
			for (int y = 0; y < h; y++)
			{
				float avg = gs.zd.GetAverageHeightNear(x, y, 1);
				smoothed[x, y] = gs.zd.heights[x, y] * (1 - Strength) + avg * Strength;
			}
		}
		gs.zd.heights = smoothed;
	}
}
