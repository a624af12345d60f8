using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Services;

/// <summary>
/// Raises hills along a zone's walls: its outer edges and its wall segments. A hill is highest
/// on the wall line and falls to nothing GetWallHillWidth cells away; near roads it is lowered
/// to nothing, so every road leaves the zone through a pass. Records the hill heights, wall
/// centres and distances across the hills, and gives the cells inside the walls the zone's id.
/// </summary>
public class AddWallHillsZoneGen : IZoneGenerator
{
	/// <summary>
	/// Road distance (cells) beyond which hills keep their full height.
	/// </summary>
	public const float RoadPassDistance = 50f;

	public AddWallHillsZoneGen()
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
		if (gs == null || gs.fact == null || gs.zd == null || gs.zd.heights == null || zone == null || zoneType == null ||
			gs.zd.wallHillHeights == null || gs.zd.isWallCenter == null || gs.zd.wallDistancePercent == null)
		{
			return;
		}
		startx = Math.Max(0, startx);
		starty = Math.Max(0, starty);
		endx = Math.Min(gs.zd.hwid, endx);
		endy = Math.Min(gs.zd.hhgt, endy);
		int w = endx - startx;
		int h = endy - starty;
		if (w < 2 || h < 2)
		{
			return;
		}

		IZoneGenService gen = gs.fact.GetInstance<IZoneGenService>();
		float width = Math.Max(1, gen.GetWallHillWidth(gs));

		MyRandom rand = new MyRandom(zone.Seed % 1000000000 + 53421);
		// Wall height in world units, and noise that makes the ridge rise and fall along the wall.
		float maxHeight = MathUtils.FloatRange(25f, 40f, rand);
		NoiseService noise = gs.fact.GetInstance<NoiseService>();
		float[,] bumps = noise.Perlin(gs, 0.5, 6, 0.3, 2, rand.Next(), w, h);

		// Wall segments are given as fractions of the zone; here they become cells of the range.
		List<float[]> segments = new List<float[]>();
		if (zone.WallSegments != null)
		{
			foreach (WallSegment ws in zone.WallSegments)
			{
				if (ws != null)
				{
					segments.Add(new float[] { startx + ws.SX * w, starty + ws.SY * h, startx + ws.EX * w, starty + ws.EY * h });
				}
			}
		}

		for (int x = startx; x < endx; x++)
		{
			for (int y = starty; y < endy; y++)
			{
				float dist = Math.Min(Math.Min(x - startx, endx - 1 - x), Math.Min(y - starty, endy - 1 - y));
				foreach (float[] seg in segments)
				{
					dist = Math.Min(dist, DistanceToSegment(x, y, seg));
				}

				if (gs.zd.worldZoneIds != null && gs.zd.worldZoneIds[x, y] == 0)
				{
					gs.zd.worldZoneIds[x, y] = (short)zone.Id;
				}

				if (dist >= width)
				{
					continue;
				}

				float across = dist / width;
				if (dist < 1)
				{
					gs.zd.isWallCenter[x, y] = true;
				}
				if (across < gs.zd.wallDistancePercent[x, y])
				{
					gs.zd.wallDistancePercent[x, y] = across;
				}

				float hill = (1 - MathUtils.GetSmoothScalePercent(0, 1, across)) * (1 + bumps[x - startx, y - starty]);
				if (hill <= 0)
				{
					continue;
				}
				if (gs.zd.wallHillHeights[x, y] < hill)
				{
					gs.zd.wallHillHeights[x, y] = hill;
				}

				// Within RoadPassDistance of a road the hill is scaled down, to nothing on the road
				// itself: 2p^2 up to p = 0.3, then linearly up to full height.
				float roadDist = gs.zd.GetDistanceToRoad(x, y);
				if (roadDist < RoadPassDistance)
				{
					float p = roadDist / RoadPassDistance;
					float low = 0.3f;
					if (p <= low)
					{
						hill *= 2 * p * p;
					}
					else
					{
						hill *= 2 * low * low + (p - low) / (1 - low) * (1 - 2 * low * low);
					}
				}
				gs.zd.heights[x, y] += hill * maxHeight / gs.zd.size.Y;
			}
		}
	}

	private static float DistanceToSegment(float px, float py, float[] seg)
	{
		float dx = seg[2] - seg[0];
		float dy = seg[3] - seg[1];
		float len2 = dx * dx + dy * dy;
		float t = 0;
		if (len2 > 0)
		{
			t = MathUtils.Clamp(0f, ((px - seg[0]) * dx + (py - seg[1]) * dy) / len2, 1f);
		}
		float cx = seg[0] + t * dx - px;
		float cy = seg[1] + t * dy - py;
		return (float)Math.Sqrt(cx * cx + cy * cy);
	}
}
