using Domain;
using Domain.Rpg;

/// <summary>
/// Puts a trigger at every exit of the zone; walking into one moves the player to the zone the
/// exit leads to (ZoneExitTrigger).
/// </summary>
public class AddExitTriggersZoneGen : IZoneGenerator
{
	public AddExitTriggersZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.fact == null || gs.zd == null || gs.zd.zone == null || gs.zd.zone.ZoneExits == null)
		{
			return;
		}
		IZoneGenService gen = gs.fact.GetInstance<IZoneGenService>();
		foreach (ZoneExit exit in gs.zd.zone.ZoneExits)
		{
			gen.AddExitTrigger(gs, exit);
		}
	}
}
