using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Services.Rpg;

/// <summary>
/// Lays the zone's roads: one from the zone's first location (its centre plot, or the middle of
/// the zone) out to every zone exit. A road is painted on splat layer 2, levelled along its
/// length and listed in allRoads, createdRoads and bridgeRoads for the later road steps.
/// </summary>
public class AddRoadsZoneGen : IZoneGenerator
{
	/// <summary>
	/// Cells on either side of a road cell whose heights are averaged to level the road along
	/// its length.
	/// </summary>
	public const int LevelWindow = 10;

	public AddRoadsZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.heights == null)
		{
			return;
		}

		if (gs.zd.allRoads == null)
		{
			gs.zd.allRoads = new List<IList<MyPointF>>();
		}
		if (gs.zd.createdRoads == null)
		{
			gs.zd.createdRoads = new List<IList<MyPointF>>();
		}
		if (gs.zd.bridgeRoads == null)
		{
			gs.zd.bridgeRoads = new List<IList<MyPointF>>();
		}

		if (gs.zd.zone.ZoneExits == null)
		{
			return;
		}

		// The grids are [z, x]: a location's CenterX is the first index, and an exit's YPct runs
		// along the first index and its XPct along the second.
		int cx = gs.zd.hwid / 2;
		int cy = gs.zd.hhgt / 2;
		if (gs.zd.zone.Locations != null && gs.zd.zone.Locations.Count > 0 && gs.zd.zone.Locations[0] != null)
		{
			cx = MathUtils.Clamp(0, gs.zd.zone.Locations[0].CenterX, gs.zd.hwid - 1);
			cy = MathUtils.Clamp(0, gs.zd.zone.Locations[0].CenterY, gs.zd.hhgt - 1);
		}

		MyRandom rand = new MyRandom(gs.zd.zone.Seed % 1000000000 + 17234);
		foreach (ZoneExit exit in gs.zd.zone.ZoneExits)
		{
			if (exit == null)
			{
				continue;
			}
			int ex = (int)(MathUtils.Clamp(0f, exit.YPct, 1f) * (gs.zd.hwid - 1));
			int ey = (int)(MathUtils.Clamp(0f, exit.XPct, 1f) * (gs.zd.hhgt - 1));
			AddRoad(gs, cx, cy, ex, ey, rand.Next(), rand, exit.ExitWall);
		}
	}

	/// <summary>
	/// Draws one road from heightmap cell (sx, sy) to (ex, ey). When exitWall names a zone wall
	/// ("n", "s", "e", "w") the road is carried straight on to that wall, so it always reaches
	/// the exit even where the line drifted.
	/// </summary>
	public void AddRoad(GameState gs, int sx, int sy, int ex, int ey, int seed, MyRandom rand, string exitWall)
	{
		if (gs == null || gs.fact == null || gs.zd == null || gs.zd.heights == null || gs.zd.alphas == null || rand == null)
		{
			return;
		}
		if (sx == ex && sy == ey)
		{
			return;
		}

		LineGenService lgs = gs.fact.GetInstance<LineGenService>();
		LineGenParameters ps = new LineGenParameters();
		ps.Seed = seed;
		ps.WidthSize = MathUtils.IntRange(4, 6, rand);
		ps.MinWidthSize = ps.WidthSize - 1;
		ps.MaxWidthSize = ps.WidthSize + 2;
		ps.WidthSizeChangeAmount = 1;
		ps.WidthSizeChangeChance = 0.05f;
		ps.MaxWidthPosDrift = MathUtils.FloatRange(0.1f, 0.4f, rand);
		ps.WidthPosShiftChance = 0.03f;
		ps.WidthPosShiftSize = 1;
		ps.InitialNoPosShiftLength = 10;
		ps.LinePathNoiseScale = MathUtils.FloatRange(0.02f, 0.06f, rand);

		IList<MyPointF> line = lgs.GetBressenhamLine(gs, new MyPoint(sx, sy), new MyPoint(ex, ey), ps);
		if (line == null || line.Count < 1)
		{
			return;
		}

		int hwid = gs.zd.hwid;
		int hhgt = gs.zd.hhgt;
		IList<MyPointF> path = new List<MyPointF>();
		foreach (MyPointF pt in line)
		{
			if (pt.X >= 0 && pt.Y >= 0 && pt.X < hwid && pt.Y < hhgt)
			{
				path.Add(pt);
			}
		}

		ExtendToWall(gs, path, ps.WidthSize, exitWall);
		if (path.Count < 1)
		{
			return;
		}

		// Each road cell takes the mean height of the road cells within LevelWindow along the
		// road's main direction, so the road climbs and falls gently over the hills.
		bool firstLong = Math.Abs(ex - sx) >= Math.Abs(ey - sy);
		int longSize = firstLong ? hwid : hhgt;
		float[] sums = new float[longSize];
		int[] counts = new int[longSize];
		foreach (MyPointF pt in path)
		{
			int key = firstLong ? (int)pt.X : (int)pt.Y;
			sums[key] += gs.zd.heights[(int)pt.X, (int)pt.Y];
			counts[key]++;
		}
		float[] levels = new float[longSize];
		for (int k = 0; k < longSize; k++)
		{
			float total = 0;
			int num = 0;
			for (int n = Math.Max(0, k - LevelWindow); n <= Math.Min(longSize - 1, k + LevelWindow); n++)
			{
				total += sums[n];
				num += counts[n];
			}
			levels[k] = num > 0 ? total / num : 0;
		}

		foreach (MyPointF pt in path)
		{
			int x = (int)pt.X;
			int y = (int)pt.Y;
			gs.zd.heights[x, y] = levels[firstLong ? x : y];
			gs.zd.ClearAlphasAt(gs, x, y);
			gs.zd.alphas[x, y, 2] = 1f;
		}

		gs.zd.allRoads.Add(path);
		gs.zd.createdRoads.Add(path);
		gs.zd.bridgeRoads.Add(path);
	}

	/// <summary>
	/// Adds road cells from the road's last centre cell straight to the named wall, one
	/// cross-section of the road's width per step, marked like the line's own cells (Z 1 on the
	/// centre, -1 on the edges).
	/// </summary>
	private void ExtendToWall(GameState gs, IList<MyPointF> path, int width, string exitWall)
	{
		if (string.IsNullOrEmpty(exitWall))
		{
			return;
		}
		MyPointF end = null;
		for (int i = path.Count - 1; i >= 0 && end == null; i--)
		{
			if (path[i].Z == 1)
			{
				end = path[i];
			}
		}
		if (end == null)
		{
			return;
		}
		int dx = 0;
		int dy = 0;
		switch (exitWall.ToLower())
		{
			case "n": dx = 1; break;
			case "s": dx = -1; break;
			case "e": dy = 1; break;
			case "w": dy = -1; break;
			default: return;
		}
		int half = Math.Max(1, width / 2);
		int x = (int)end.X;
		int y = (int)end.Y;
		while (x >= 0 && y >= 0 && x < gs.zd.hwid && y < gs.zd.hhgt)
		{
			for (int w = -half; w <= half; w++)
			{
				int px = x + (dx == 0 ? w : 0);
				int py = y + (dy == 0 ? w : 0);
				if (px < 0 || py < 0 || px >= gs.zd.hwid || py >= gs.zd.hhgt)
				{
					continue;
				}
				float z = w == 0 ? 1 : (w == -half || w == half ? -1 : 0);
				path.Add(new MyPointF(px, py, z));
			}
			x += dx;
			y += dy;
		}
	}
}
