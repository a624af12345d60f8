using Domain;
using Domain.Rpg;

/// <summary>
/// Blends the ground beside roads into the road: cells up to MaxDistance cells from a road move
/// towards the mean height around them, fully next to the road and less further out. Roads
/// themselves keep their heights.
/// </summary>
public class SmoothRoadEdgesBigZoneGen : SmoothNearRoadsZoneGen
{
	public const float MaxDistance = 12f;
	public const int Radius = 3;

	public SmoothRoadEdgesBigZoneGen()
	{
	}

	protected override bool Smooths(float distToRoad)
	{
		return distToRoad > 0 && distToRoad <= MaxDistance;
	}

	protected override float SmoothedHeight(GameState gs, int x, int y, float distToRoad)
	{
		float weight = 1 - MathUtils.GetSmoothScalePercent(Radius, MaxDistance, distToRoad);
		float avg = gs.zd.GetAverageHeightNear(x, y, Radius);
		return gs.zd.heights[x, y] * (1 - weight) + avg * weight;
	}
}
