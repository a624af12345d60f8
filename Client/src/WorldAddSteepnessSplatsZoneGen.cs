/*
 * Adds steepness splats zone by zone: each zone in the zone list goes to
 * AddSteepnessSplatsZoneGen.GenerateOne with its ZoneType from the game data and its bounding
 * rectangle. The step returns early if zd, its current zone or zone type, or the zone list data is
 * null.
 */
using UnityEngine;
using Domain;
using Services;
using Assets.Scripts;
using Domain.Rpg;

public class WorldAddSteepnessSplatsZoneGen: IZoneGenerator
{
	public const float	MinSteepness = 15.0f;
	public const float	MaxSteepness = 60.0f;
	public const float	MaxSteepnessPerturbDelta = 15.0f;

	public WorldAddSteepnessSplatsZoneGen () {
	}

	public void Generate(GameState gs ) {
		if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.zoneType == null)
			return;

		if (gs.zoneList == null || gs.zoneList.Data == null)
			return;

		var aspsg = new AddSteepnessSplatsZoneGen();
		foreach (Zone zone in gs.zoneList.Data) {
			aspsg.GenerateOne(gs, zone, gs.data.Get<ZoneType>(zone.ZoneTypeId), zone.XMin, zone.YMin, zone.XMax, zone.YMax);
		}
	}
}
