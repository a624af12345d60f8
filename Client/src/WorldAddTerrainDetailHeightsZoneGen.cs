/*
 * Runs AddTerrainDetailHeightsZoneGen.GenerateOneZone over each zone's bounds with its ZoneType.
 * Before iterating it checks only gs and gs.zoneList, not zd or zoneList.Data.
 */
using UnityEngine;
using Domain;
using Services;
using Assets.Scripts;
using Domain.Rpg;

public class WorldAddTerrainDetailHeightsZoneGen: IZoneGenerator
{
	public WorldAddTerrainDetailHeightsZoneGen () {
	}

	public void Generate(GameState gs ) {
		if (gs == null || gs.zoneList == null)
			return;

		var atdhzg = new AddTerrainDetailHeightsZoneGen();
		foreach (Zone zone in gs.zoneList.Data) {
			atdhzg.GenerateOneZone(gs, zone, gs.data.Get<ZoneType>(zone.ZoneTypeId), zone.XMin, zone.YMin, zone.XMax, zone.YMax);
		}
	}
}
