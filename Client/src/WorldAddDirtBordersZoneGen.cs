using Domain;
using Domain.Rpg;

/// <summary>
/// Paints the dirt borders beside the roads of every zone of the world, each within the bounds
/// recorded for its zone.
/// </summary>
public class WorldAddDirtBordersZoneGen : IZoneGenerator
{
	public WorldAddDirtBordersZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.data == null || gs.zoneList == null || gs.zoneList.Data == null)
		{
			return;
		}
		AddRoadDirtBordersZoneGen zgen = new AddRoadDirtBordersZoneGen();
		foreach (Zone zone in gs.zoneList.Data)
		{
			zgen.GenerateOne(gs, zone, gs.data.Get<ZoneType>(zone.ZoneTypeId), zone.XMin, zone.YMin, zone.XMax, zone.YMax);
		}
	}
}
