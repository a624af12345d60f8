/*
 * Applies the location-patch step to every location in the world: each zone that has a Locations
 * list has each of its locations passed, with that zone, to
 * AddLocationPatchesZoneGen.AddOneLocationPatch.
 */
using UnityEngine;
using Domain;
using Services;
using Assets.Scripts;
using Domain.Rpg;

public class WorldAddLocationPatchesZoneGen: IZoneGenerator
{
	public WorldAddLocationPatchesZoneGen () {
	}

	public void Generate(GameState gs ) {
		if (gs == null || gs.zd == null || gs.zoneList == null || gs.zoneList.Data == null)
			return;

		var lpzg = new AddLocationPatchesZoneGen();
		foreach (var zone in gs.zoneList.Data) {
			if (zone.Locations == null)
				continue;
			foreach (var loc in zone.Locations)
				lpzg.AddOneLocationPatch(gs, zone, loc);
		}
	}
}
