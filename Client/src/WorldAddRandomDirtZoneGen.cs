/*
 * Runs AddRandomDirtToBaseSplatsZoneGen.GenerateOne on each zone, passing the zone's ZoneType and
 * its XMin..YMax bounds. Nothing runs unless zd, its zone and zoneType, and the zone list data are
 * all set.
 */
using UnityEngine;
using Domain;
using Services;
using Assets.Scripts;
using Domain.Rpg;

public class WorldAddRandomDirtZoneGen: IZoneGenerator
{
	public WorldAddRandomDirtZoneGen () {
	}

	public void Generate(GameState gs ) {
		if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.zoneType == null)
			return;

		if (gs.zoneList == null || gs.zoneList.Data == null)
			return;

		var araspg = new AddRandomDirtToBaseSplatsZoneGen();
		foreach (Zone zone in gs.zoneList.Data) {
			araspg.GenerateOne(gs, zone, gs.data.Get<ZoneType>(zone.ZoneTypeId), zone.XMin, zone.YMin, zone.XMax, zone.YMax);
		}
	}
}
