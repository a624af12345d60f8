using Domain;
using Domain.Rpg;

/// <summary>
/// Tilts the whole heightmap by a plane whose slope is fixed by the zone seed, so each zone
/// leans its own way: the base hills sit on ground that rises towards one side.
/// </summary>
public class SetZoneTiltZoneGen : IZoneGenerator
{
	/// <summary>
	/// Largest rise across the zone along one axis, in heightmap units (8 world units).
	/// </summary>
	public const float MaxTilt = 0.04f;

	public SetZoneTiltZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.heights == null || gs.zd.hwid < 2 || gs.zd.hhgt < 2)
		{
			return;
		}

		float scale = gs.zd.zone.BaseHillScale;
		if (gs.zd.zoneType != null)
		{
			scale *= gs.zd.zoneType.BaseHillScale;
		}
		scale = MathUtils.Clamp(0f, scale, 1f);

		MyRandom rand = new MyRandom(gs.zd.zone.Seed % 1000000000 + 65123);
		float tiltX = MathUtils.FloatRange(-MaxTilt, MaxTilt, rand) * scale;
		float tiltY = MathUtils.FloatRange(-MaxTilt, MaxTilt, rand) * scale;

		// The plane passes through the zone's middle, so the mean height stays where it was.
		for (int x = 0; x < gs.zd.hwid; x++)
		{
			float px = 1f * x / (gs.zd.hwid - 1) - 0.5f;
			for (int y = 0; y < gs.zd.hhgt; y++)
			{
				float py = 1f * y / (gs.zd.hhgt - 1) - 0.5f;
				float ht = gs.zd.heights[x, y] + tiltX * px + tiltY * py;
				gs.zd.heights[x, y] = ht < 0 ? 0 : ht;
			}
		}
	}
}
