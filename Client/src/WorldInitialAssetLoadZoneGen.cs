/*
 * Calls InitialAssetLoadZoneGen.GenerateOne for each zone with its ZoneType. Unlike the other
 * per-zone steps, it passes no bounds and needs zd, its zone and zoneType set.
 */
using UnityEngine;
using Domain;
using Services;
using Assets.Scripts;
using Domain.Rpg;

public class WorldInitialAssetLoadZoneGen: IZoneGenerator
{
	public WorldInitialAssetLoadZoneGen () {
	}

	public void Generate(GameState gs ) {
		if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.zoneType == null)
			return;

		if (gs.zoneList == null || gs.zoneList.Data == null)
			return;

		var		ils = new InitialAssetLoadZoneGen();
		foreach (Zone zone in gs.zoneList.Data) {
			ils.GenerateOne(gs, zone, gs.data.Get<ZoneType>(zone.ZoneTypeId));
		}
	}
}
