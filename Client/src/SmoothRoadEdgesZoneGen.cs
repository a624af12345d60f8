using Domain;
using Domain.Rpg;

/// <summary>
/// Smooths roads and their edges on a small scale: every cell on or within MaxDistance cells of
/// a road takes the mean height of its 3 x 3 neighbourhood, which removes the steps left where
/// roads, bridges and ramps meet the ground.
/// </summary>
public class SmoothRoadEdgesZoneGen : SmoothNearRoadsZoneGen
{
	public const float MaxDistance = 4f;

	public SmoothRoadEdgesZoneGen()
	{
	}

	protected override bool Smooths(float distToRoad)
	{
		return distToRoad <= MaxDistance;
	}

	protected override float SmoothedHeight(GameState gs, int x, int y, float distToRoad)
	{
		return gs.zd.GetAverageHeightNear(x, y, 1);
	}
}
