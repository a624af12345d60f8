/*
 * Runs AddFencesZoneGen.GenerateOne once for every zone in the zone list, over that zone's stored
 * bounding box and zone type.
 */
using Domain;
using Domain.Rpg;
using BenTools.Mathematics;
using Services;
using Services.Rpg;
using UnityEngine;

public class WorldAddFencesZoneGen : IZoneGenerator {

	public const float MinSteepness = 15.0f;
	public const float MaxSteepness = 60.0f;
	public const float MaxSteepnessPerturbDelta = 15.0f;

	public WorldAddFencesZoneGen() {}
	public void Generate(GameState gs) {
		// Returns without work if the current zone, its zone type or the zone list is missing.
		if(gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.zoneType == null) {
			return;	
		}
		if(gs.zoneList == null || gs.zoneList.Data == null)
			return;

		AddFencesZoneGen zgen = new AddFencesZoneGen();
		foreach(Zone z in gs.zoneList.Data) {
			zgen.GenerateOne(gs, z, gs.data.Get<ZoneType>(z.ZoneTypeId), z.XMin, z.YMin, z.XMax, z.YMax);
		}
	}
}
