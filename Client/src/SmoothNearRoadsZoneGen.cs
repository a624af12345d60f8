using Domain;
using Domain.Rpg;

/// <summary>
/// A pass that gives the cells near roads new heights; the new heights are taken from the
/// heights before this pass, so the order of cells does not matter.
/// </summary>
public abstract class SmoothNearRoadsZoneGen : IZoneGenerator
{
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
				float dist = gs.zd.GetDistanceToRoad(x, y);
				if (Smooths(dist))
				{
					smoothed[x, y] = SmoothedHeight(gs, x, y, dist);
				}
			}
		}
		gs.zd.heights = smoothed;
	}

	/// <summary>
	/// Whether a cell that far from the nearest road is smoothed.
	/// </summary>
	protected abstract bool Smooths(float distToRoad);

	protected abstract float SmoothedHeight(GameState gs, int x, int y, float distToRoad);
}
