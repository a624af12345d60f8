/*
 * Adds plants to the world. AddPlantsZoneGen runs once per zone with the zone's ZoneType and
 * bounding rectangle. AddPlantsToWorldData then writes grass codes into worldObjects, but only on
 * tiles that have no object.
 */
using UnityEngine;
using System;
using Domain;
using Services;
using Assets.Scripts;
using Domain.Rpg;

public class WorldAddPlantsZoneGen: IZoneGenerator
{
	public const float	MinSteepness = 15.0f;
	public const float	MaxSteepness = 60.0f;
	public const float	MaxSteepnessPerturbDelta = 15.0f;

	public WorldAddPlantsZoneGen () {
	}

	public void Generate(GameState gs ) {
		if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.zoneType == null)
			return;

		if (gs.zoneList == null || gs.zoneList.Data == null)
			return;

		var apsg = new AddPlantsZoneGen();
		foreach (Zone zone in gs.zoneList.Data) {
			apsg.GenerateOne(gs, zone, gs.data.Get<ZoneType>(zone.ZoneTypeId), zone.XMin, zone.YMin, zone.XMax, zone.YMax);
		}

		AddPlantsToWorldData(gs);
	}


	public void AddPlantsToWorldData(GameState gs) {
		int		numFound = 0;
		int		numTiles = 0;
		if (gs == null || gs.zd == null || gs.zd.grassAmounts == null || gs.zd.worldObjects == null)
			return;

		for (int x = 0; x < gs.zd.hwid; x++) {
			for (int y = 0; y < gs.zd.hhgt; y++) {
				numTiles++;
				// A value of 0 marks an empty tile, so tiles that already hold an object keep it
				// and get no grass code.
				if (gs.zd.worldObjects [x, y] == 0) {
					int		totalAmount = 0;
					int[]	perTypeAmount = new int[2] {0, 0};

					for (int i = 0; i < 2; i++) {
						// grassAmounts is indexed [y, x] and worldObjects is indexed [x, y].
						// Because of the factor i, type 0 always contributes 0. Type 1 is capped
						// at 15 and multiplied by 16, so an amount of 20 gives 15*16 = 240 and the
						// tile becomes 30240.
						perTypeAmount [i] = Math.Min (15, (int)gs.zd.grassAmounts [y, x, i]) * i * 16;
						totalAmount += perTypeAmount [i];
					}

					if (totalAmount != 0) {
						if (perTypeAmount [0] != perTypeAmount [1])
							numFound++;
						gs.zd.worldObjects [x, y] = 30000 + totalAmount;
					}
				}
			}
		}
	}
}
