using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Services.Rpg;

/// <summary>
/// Cuts up to two narrow, deep crevices across a zone, seeded by the zone. A crevice stops short
/// of roads, leaving the road on a strip of ground, and records the crossing in creviceBridges so
/// AddBridges puts a bridge there.
/// </summary>
public class AddCrevicesZoneGen : IZoneGenerator
{
	/// <summary>
	/// Road cells this close to a crevice keep their ground.
	/// </summary>
	public const float RoadClearance = 3f;

	public AddCrevicesZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null)
		{
			return;
		}
		GenerateOne(gs, gs.zd.zone, gs.zd.zoneType, 0, 0, gs.zd.hwid, gs.zd.hhgt);
	}

	public void GenerateOne(GameState gs, Zone zone, ZoneType zoneType, int startx, int starty, int endx, int endy)
	{
		if (gs == null || gs.fact == null || gs.zd == null || gs.zd.heights == null || zone == null || zoneType == null)
		{
			return;
		}
		startx = Math.Max(0, startx);
		starty = Math.Max(0, starty);
		endx = Math.Min(gs.zd.hwid, endx);
		endy = Math.Min(gs.zd.hhgt, endy);

		IZoneGenService gen = gs.fact.GetInstance<IZoneGenService>();
		// Crevices keep clear of the wall hills along the zone's edge.
		int margin = gen.GetWallHillWidth(gs) + 4;
		if (endx - startx <= margin * 3 || endy - starty <= margin * 3)
		{
			return;
		}

		MyRandom rand = new MyRandom(zone.Seed % 1000000000 + 87321);
		int num = 0;
		while (num < 2 && rand.NextDouble() < 0.4)
		{
			num++;
		}

		LineGenService lgs = gs.fact.GetInstance<LineGenService>();
		float[,] cut = new float[gs.zd.hwid, gs.zd.hhgt];
		for (int n = 0; n < num; n++)
		{
			MyPoint start = new MyPoint(MathUtils.IntRange(startx + margin, endx - margin, rand),
				MathUtils.IntRange(starty + margin, endy - margin, rand));
			MyPoint end = new MyPoint(MathUtils.IntRange(startx + margin, endx - margin, rand),
				MathUtils.IntRange(starty + margin, endy - margin, rand));
			int minLength = Math.Min(endx - startx, endy - starty) / 4;
			if (Math.Abs(start.X - end.X) + Math.Abs(start.Y - end.Y) < minLength)
			{
				continue;
			}

			LineGenParameters ps = new LineGenParameters();
			ps.Seed = rand.Next();
			ps.WidthSize = MathUtils.IntRange(2, 4, rand);
			ps.MinWidthSize = 1;
			ps.MaxWidthSize = ps.WidthSize + 2;
			ps.WidthSizeChangeAmount = 1;
			ps.WidthSizeChangeChance = 0.2f;
			ps.MaxWidthPosDrift = MathUtils.FloatRange(0.3f, 0.8f, rand);
			ps.WidthPosShiftChance = 0.1f;
			ps.WidthPosShiftSize = 1;
			ps.LinePathNoiseScale = MathUtils.FloatRange(0.05f, 0.15f, rand);
			IList<MyPointF> line = lgs.GetBressenhamLine(gs, start, end, ps);
			if (line == null)
			{
				continue;
			}

			// Depth in heightmap units, falling off over a few cells beside the line.
			float depth = MathUtils.FloatRange(6f, 12f, rand) / gs.zd.size.Y;
			int radius = ps.WidthSize + 2;
			foreach (MyPointF pt in line)
			{
				int px = (int)pt.X;
				int py = (int)pt.Y;
				if (px < startx || py < starty || px >= endx || py >= endy)
				{
					continue;
				}
				if (gs.zd.GetDistanceToRoad(px, py) <= RoadClearance)
				{
					if (pt.Z == 1 && gs.zd.GetDistanceToRoad(px, py) <= 0)
					{
						AddCrossing(gs, pt);
					}
					continue;
				}
				for (int x = Math.Max(startx, px - radius); x <= Math.Min(endx - 1, px + radius); x++)
				{
					for (int y = Math.Max(starty, py - radius); y <= Math.Min(endy - 1, py + radius); y++)
					{
						if (gs.zd.GetDistanceToRoad(x, y) <= RoadClearance)
						{
							continue;
						}
						float d = (float)Math.Sqrt((x - px) * (x - px) + (y - py) * (y - py)) / radius;
						if (d >= 1)
						{
							continue;
						}
						float c = depth * (1 - d * d);
						// Overlapping line cells keep the deepest cut instead of adding up.
						if (c > cut[x, y])
						{
							cut[x, y] = c;
						}
					}
				}
			}
		}

		for (int x = startx; x < endx; x++)
		{
			for (int y = starty; y < endy; y++)
			{
				if (cut[x, y] > 0)
				{
					gs.zd.heights[x, y] = Math.Max(0, gs.zd.heights[x, y] - cut[x, y]);
				}
			}
		}
	}

	/// <summary>
	/// Records the road centre cell nearest to where the crevice meets a road, once; crossings
	/// within 10 cells of a recorded one are the same crossing.
	/// </summary>
	private void AddCrossing(GameState gs, MyPointF pt)
	{
		if (gs.zd.bridgeRoads == null)
		{
			return;
		}
		MyPointF best = null;
		float bestDist = RoadClearance * RoadClearance + 1;
		foreach (IList<MyPointF> road in gs.zd.bridgeRoads)
		{
			foreach (MyPointF rp in road)
			{
				if (rp.Z != 1)
				{
					continue;
				}
				float d = (rp.X - pt.X) * (rp.X - pt.X) + (rp.Y - pt.Y) * (rp.Y - pt.Y);
				if (d < bestDist)
				{
					bestDist = d;
					best = rp;
				}
			}
		}
		if (best == null)
		{
			return;
		}
		if (gs.zd.creviceBridges == null)
		{
			gs.zd.creviceBridges = new List<MyPointF>();
		}
		foreach (MyPointF other in gs.zd.creviceBridges)
		{
			if (Math.Abs(other.X - best.X) <= 10 && Math.Abs(other.Y - best.Y) <= 10)
			{
				return;
			}
		}
		gs.zd.creviceBridges.Add(new MyPointF(best.X, best.Y, 0));
	}
}
