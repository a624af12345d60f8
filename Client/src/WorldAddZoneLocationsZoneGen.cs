/*
 * Builds the world's locations. It clears the world location list and every zone's Locations,
 * turns each zone center into a center location, and then scatters smaller extra locations on
 * random land tiles. AddLocationToZone adds each location to its zone and to the world data, and
 * then gives it a size. Random generators seeded from the world seed drive the center sizes and
 * the extra-location count, while the extra spots themselves are chosen with gs.rand.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Domain;
using Services;
using Assets.Scripts;
using Domain.Rpg;
using BenTools.Mathematics;

public class WorldAddZoneLocationsZoneGen : IZoneGenerator
{
	public WorldAddZoneLocationsZoneGen () {
	}

	public void Generate(GameState gs ) {
		if (gs == null || gs.zoneList == null || gs.zoneList.Data == null || gs.zd == null || gs.zd.zoneCenters == null)
			return;

		gs.zd.locations = new List<Location>();

		foreach (var zone in gs.zoneList.Data) {
			// The lists must exist here, because AddLocationToZone appends to zone.Locations
			// without a null check.
			zone.Locations = new List<Location>();
		}

		var rand = new MyRandom(gs.zd.world.Seed % 1000000000 + 492373);

		// All centers share one generator, so each center's size depends on where it sits in
		// zoneCenters.
		foreach (Location loc in gs.zd.zoneCenters) {
			GenerateOneCenterLocation(gs, loc, rand);
		}

		PlaceOtherLocations(gs);
	}


	void PlaceOtherLocations(GameState gs) {
		if (gs == null || gs.zd == null || gs.rand == null || gs.fact == null || gs.zoneList == null || gs.zoneList.Data == null)
			return;
		long		numPoints = gs.zd.hwid * gs.zd.hhgt;
		// Example: a 1032x1032 world has 1,065,024 tiles, which is 64 blocks of 129x129, so this
		// gives 32. The random step below then turns that into 16 + (0..31), a target of 16 to 47.
		long		numLocsMax = (long)(0.5f * numPoints / (129.0f * 129.0f));	// 1/2 chance at 129x129 tiles per spot
		var rand = new MyRandom(gs.zd.world.Seed % 1000000000 + 176283);

		// They'll point more places than resulting locs, because some may be too close to points or aren't on chunk boards after biomes are calculated
		if (numLocsMax < 1)
			numLocsMax = 1;

		// Random amount
		numLocsMax = numLocsMax / 2 + rand.Next() % numLocsMax;
		var ztgs = gs.fact.GetInstance<IZoneGenService>();
		const int		locBuffer = 258;

		// Worlds no larger than 516 tiles on a side get no extra locations. The check also keeps
		// the modulo divisors below positive.
		if (gs.zd.hwid <= locBuffer * 2 || gs.zd.hhgt <= locBuffer * 2)
			return;

		long			numLocsMade = 0;
		// The loop allows ten tries per wanted location. Rejected spots still use up tries, so
		// fewer than numLocsMax locations may be made.
		for (int i = 0; i < numLocsMax * 10; i++) {
			// Pick a random location not on the edge of the world
			int		x = locBuffer + gs.rand.Next() % (gs.zd.hwid - 2 * locBuffer);
			int		y = locBuffer + gs.rand.Next() % (gs.zd.hhgt - 2 * locBuffer);

			// Not water or walls; only on land
			if (gs.zd.wallHillHeights [x, y] != 0.0f)
				continue;

			// Not near other locations
			Location	otherLoc = ztgs.FindWorldLocation(gs, x, y, 50);
			if (otherLoc != null)
				continue;

			// Each spot has to be in a zone
			short			zoneId = gs.zd.worldZoneIds [x, y];
			// Zone ids 0 and 1 are skipped here, the same rule GenerateOneCenterLocation applies.
			if (zoneId <= 1)
				continue;

			var zone = gs.zoneList.Data.FirstOrDefault(xx => xx.Id == zoneId);
			if (zone == null)
				continue;

			var newLoc = new Location { CenterX = x, CenterY = y };
			AddLocationToZone(gs, zone, newLoc, rand, false);

			if (++numLocsMade >= numLocsMax)
				break;
		}
	}

	public void GenerateOneCenterLocation (GameState gs, Location zoneCenter, MyRandom rand) {
		int		minEdgeDist = 129;

		// Centers within 129 tiles of any world edge get no location.
		if (gs == null || gs.zd == null || zoneCenter == null || rand == null ||
				zoneCenter.CenterX < minEdgeDist || zoneCenter.CenterX >= gs.zd.hwid - minEdgeDist ||
				zoneCenter.CenterY < minEdgeDist || zoneCenter.CenterY >= gs.zd.hhgt - minEdgeDist ||
				gs.zoneList == null || gs.zoneList.Data == null)
			return;

		int zoneId = gs.zd.worldZoneIds [zoneCenter.CenterX, zoneCenter.CenterY];
		if (zoneId <= 1)
			return;

		var zone = gs.zoneList.Data.FirstOrDefault(x => x.Id == zoneId);
		AddLocationToZone(gs, zone, zoneCenter, rand, true);
	}


	void AddLocationToZone(GameState gs, Zone zone, Location loc, MyRandom rand, bool isCenter) {
		if (gs == null || zone == null || loc == null || rand == null)
			return;

		// Center locations start at size 12, raised to 20 two times in ten. Other locations start
		// at 4, replaced by 3..9 three times in five.
		int 	size = 12;
		if (isCenter) {
			if (rand.Next() % 10 < 2)
				size = 20;
		} else {
			size /= 3;
			if (rand.Next() % 5 < 3)
				size = 3 + rand.Next() % 7;
		}

		// maxSize is 2.5 times size, rounded down. For size 12 it is 30, so each axis is 12..29.
		// For size 3 it is 7, so each axis is 3..6.
		int		maxSize = size * 5 / 2;

		RpgGameData		rgd = gs.data as RpgGameData;
		if (zone != null) {
			zone.Locations.Add(loc);
			gs.zd.AddWorldLocation(gs, loc);

			loc.XSize = size + rand.Next() % (maxSize - size);
			loc.YSize = size + rand.Next() % (maxSize - size);

			// These lines keep the aspect ratio within 2:1. Example: X=29 and Y=12 give X=24, and
			// Y stays 12.
			loc.XSize = Math.Min((int)(loc.YSize * 2), loc.XSize);
			loc.YSize = Math.Min((int)(loc.XSize * 2), loc.YSize);
		}
	}
}
