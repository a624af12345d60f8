using Domain;
using Domain.Rpg;

/// <summary>
/// Fills the zone's low ground with water: one water plane over the whole zone, which
/// IZoneGenService.AddPool places just below the lowest road and records as WaterHeight.
/// </summary>
public class AddPoolsZoneGen : IZoneGenerator
{
	public AddPoolsZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.fact == null || gs.zd == null)
		{
			return;
		}
		IZoneGenService gen = gs.fact.GetInstance<IZoneGenService>();
		gen.AddPool(gs, 0.5f, 0.5f, 1.0f);
	}
}
