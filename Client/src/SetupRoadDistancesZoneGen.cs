using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;

/// <summary>
/// Measures, for every heightmap cell, the distance in cells to the nearest road cell of
/// allRoads (0 on a road, at most MaxRoadDistance), and sets the water level below the lowest
/// road, where AddPool puts the water. It runs again after the steps that move road heights.
/// </summary>
public class SetupRoadDistancesZoneGen : IZoneGenerator
{
	/// <summary>
	/// Distances stop here: the value SetupData starts every cell at.
	/// </summary>
	public const float MaxRoadDistance = 100f;

	/// <summary>
	/// World units between the lowest road and the water surface.
	/// </summary>
	public const float WaterBelowRoad = 1.1f;

	public SetupRoadDistancesZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zd.hwid < 1 || gs.zd.hhgt < 1)
		{
			return;
		}

		int w = gs.zd.hwid;
		int h = gs.zd.hhgt;
		float[,] dists = new float[w, h];
		for (int x = 0; x < w; x++)
		{
			for (int y = 0; y < h; y++)
			{
				dists[x, y] = MaxRoadDistance;
			}
		}

		if (gs.zd.allRoads != null)
		{
			foreach (IList<MyPointF> road in gs.zd.allRoads)
			{
				if (road == null)
				{
					continue;
				}
				foreach (MyPointF pt in road)
				{
					int x = (int)pt.X;
					int y = (int)pt.Y;
					if (x >= 0 && y >= 0 && x < w && y < h)
					{
						dists[x, y] = 0;
					}
				}
			}
		}

		// Two sweeps of a chamfer distance transform: straight steps cost 1 and diagonal steps
		// the square root of 2, which stays within a few percent of the true distance.
		const float diag = 1.41421356f;
		for (int x = 0; x < w; x++)
		{
			for (int y = 0; y < h; y++)
			{
				float d = dists[x, y];
				if (x > 0)
				{
					d = Math.Min(d, dists[x - 1, y] + 1);
					if (y > 0)
					{
						d = Math.Min(d, dists[x - 1, y - 1] + diag);
					}
					if (y < h - 1)
					{
						d = Math.Min(d, dists[x - 1, y + 1] + diag);
					}
				}
				if (y > 0)
				{
					d = Math.Min(d, dists[x, y - 1] + 1);
				}
				dists[x, y] = d;
			}
		}
		for (int x = w - 1; x >= 0; x--)
		{
			for (int y = h - 1; y >= 0; y--)
			{
				float d = dists[x, y];
				if (x < w - 1)
				{
					d = Math.Min(d, dists[x + 1, y] + 1);
					if (y < h - 1)
					{
						d = Math.Min(d, dists[x + 1, y + 1] + diag);
					}
					if (y > 0)
					{
						d = Math.Min(d, dists[x + 1, y - 1] + diag);
					}
				}
				if (y < h - 1)
				{
					d = Math.Min(d, dists[x, y + 1] + 1);
				}
				dists[x, y] = d;
			}
		}
		gs.zd.roadDistances = dists;

		// The world test sets its own water level from the base height.
		if (!UnityZoneGenService.WorldGenTest && gs.zd.heights != null && gs.zd.size != null)
		{
			float water = gs.zd.GetMinRoadHeight(gs) * gs.zd.size.Y - WaterBelowRoad;
			if (gs.zd.zoneType != null)
			{
				water += gs.zd.zoneType.WaterHeightOffset;
			}
			if (gs.zd.zone != null)
			{
				water += gs.zd.zone.WaterHeightOffset;
			}
			gs.zd.WaterHeight = water;
		}
	}
}
