using Domain;
using Domain.Rpg;

/// <summary>
/// Cuts the crevices of every zone of the world, each within the bounds recorded for its zone.
/// </summary>
public class WorldAddCrevicesZoneGen : IZoneGenerator
{
	public WorldAddCrevicesZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.data == null || gs.zoneList == null || gs.zoneList.Data == null)
		{
			return;
		}
		AddCrevicesZoneGen zgen = new AddCrevicesZoneGen();
		foreach (Zone zone in gs.zoneList.Data)
		{
			zgen.GenerateOne(gs, zone, gs.data.Get<ZoneType>(zone.ZoneTypeId), zone.XMin, zone.YMin, zone.XMax, zone.YMax);
		}
	}
}
