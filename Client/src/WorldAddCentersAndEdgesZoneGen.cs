using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Domain;
using Services;
using Assets.Scripts;
using Domain.Rpg;
using BenTools.Mathematics;

public class WorldAddCentersAndEdgesZoneGen : IZoneGenerator
{
	public const int WallPatchId = 1;

	public WorldAddCentersAndEdgesZoneGen () {
	}

	public void Generate(GameState gs ) {
		if (gs == null || gs.zd == null)
			return;
		// Centers must exist before the Voronoi diagram is built over them.
		AddWorldCenters(gs);
		CalculateVoronoiDiagram(gs);
	}


	void AddWorldCenters(GameState gs) {
		if (gs == null || gs.zd == null || gs.fact == null || gs.zd.world == null)
			return;
		var		sd = new SamplingData();
		gs.zd.zoneCenters = new List<Location>();

		// Centers should be a lot farther apart than in the chunk system.
		int		minEdgeDist = 129;
		int		minCenterDist = 129;
		if (gs.zd.world != null && gs.zd.world.ZoneBlockSize > 0) {	// from ZoneGenerator
			minEdgeDist = Math.Max(minEdgeDist, gs.zd.world.ZoneBlockSize * 129 / 2);
			// With ZoneBlockSize 0 the default spacing is kept, so the Count division below stays valid.
			minCenterDist = gs.zd.world.ZoneBlockSize * 129;
		}

		var		ss = gs.fact.GetInstance<SamplingService>();
		int		totalWorldSize = gs.zd.hwid;
		int		searchSize = gs.zd.hwid - 2 * minEdgeDist;
		Debug.Log("TotalSize: " + totalWorldSize + " SearchSize: " + searchSize + " BlockSize: " + minCenterDist);
		// Asks for 0.8 centers per block area; for a 2064 world with 258 spacing that is 0.8*64 =
		// 51.
		sd.Count = (int)(0.8f * totalWorldSize * totalWorldSize / (minCenterDist * minCenterDist));
		sd.MaxAttemptsPerItem = 20;
		// Separation is three quarters of the block spacing, so centers may sit closer than one
		// block.
		sd.MinSeparation = minCenterDist * 3 / 4;
		sd.XMin = minEdgeDist;
		sd.XMax = gs.zd.hwid - minEdgeDist;
		sd.YMin = minEdgeDist;
		sd.YMax = gs.zd.hhgt - minEdgeDist;
		sd.Seed = gs.zd.world.Seed % 1000000000 + 9991737;
		var	pts = ss.PlanePoissonSample(gs, sd);
		Debug.Log("Centers wanted: " + sd.Count + " Gotten: " + pts.Count);
		if (pts.Count > 0) {
			for (int i = 0; i < pts.Count; i++) {
				MyPoint2 		pt = pts[i];
				// Location ids start at 1, which the road stage relies on when it turns ids into
				// vertex ids.
				gs.zd.zoneCenters.Add(new Location() { Id = i + 1, CenterX = (int)pt.X, CenterY = (int)pt.Y });
			}
		}
	}


	void CalculateVoronoiDiagram(GameState gs) {
		if (gs == null || gs.zd == null || gs.zd.world == null || gs.zd.zoneCenters == null)
			return;
		// This is the set of all points that we'll be creating a Voronoi diagram over.
		var		points = new List<BenTools.Mathematics.Vector>();
		var rand = new MyRandom(gs.zd.world.Seed % 137823323);

		// Place each center in its global position in the list.
		foreach (Location loc in gs.zd.zoneCenters) {
			BenTools.Mathematics.Vector		vec = new BenTools.Mathematics.Vector(2);
			vec[0] = (double)loc.CenterX;
			vec[1] = (double)loc.CenterY;
			points.Add(vec);
		}
		// Points are in the same order as zoneCenters.
		gs.zd.Voronoi = Fortune.ComputeVoronoiGraph(points);
	}
}
