using System;
using Domain;
using Domain.Rpg;

/// <summary>
/// Fences the rectangular locations (plots and towns) of civilized zones: fence pieces all
/// round the rectangle, with gaps where roads come in. A zone places the pieces; the world test
/// stores them in worldObjects as 2000 + length, with the rotations in the next cell.
/// </summary>
public class AddFencesZoneGen : IZoneGenerator
{
	/// <summary>
	/// Length of one fence piece in cells (world units).
	/// </summary>
	public const int FenceLength = 4;
	/// <summary>
	/// Fence pieces stay this many cells away from roads, which leaves the gates open.
	/// </summary>
	public const float GateWidth = 3f;

	public AddFencesZoneGen()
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
			zone.Locations == null || !zoneType.IsCivilized)
		{
			return;
		}
		RpgGameData data = gs.data as RpgGameData;
		if (data == null || data.FenceTypes == null || data.FenceTypes.Count < 1)
		{
			return;
		}
		FenceType fenceType = data.FenceTypes[(int)((uint)zone.Seed % (uint)data.FenceTypes.Count)];
		IZoneGenService gen = gs.fact.GetInstance<IZoneGenService>();

		foreach (Location loc in zone.Locations)
		{
			if (loc == null || !loc.IsRectangular() || loc.XSize < FenceLength || loc.YSize < FenceLength)
			{
				continue;
			}
			int x0 = loc.CenterX - loc.XSize;
			int x1 = loc.CenterX + loc.XSize;
			int y0 = loc.CenterY - loc.YSize;
			int y1 = loc.CenterY + loc.YSize;
			// Sides along the first axis stand at y0 and y1, sides along the second at x0 and x1.
			for (int x = x0; x + FenceLength <= x1; x += FenceLength)
			{
				AddPiece(gs, gen, fenceType, zone, x + FenceLength / 2f, y0, 90, startx, starty, endx, endy);
				AddPiece(gs, gen, fenceType, zone, x + FenceLength / 2f, y1, 90, startx, starty, endx, endy);
			}
			for (int y = y0; y + FenceLength <= y1; y += FenceLength)
			{
				AddPiece(gs, gen, fenceType, zone, x0, y + FenceLength / 2f, 0, startx, starty, endx, endy);
				AddPiece(gs, gen, fenceType, zone, x1, y + FenceLength / 2f, 0, startx, starty, endx, endy);
			}
		}
	}

	/// <summary>
	/// One fence piece centred on heightmap cell (x, y). A piece runs along its own X axis, so
	/// yaw 0 lines it up with the world's X axis (the heightmap's second axis) and 90 with Z.
	/// </summary>
	private void AddPiece(GameState gs, IZoneGenService gen, FenceType fenceType, Zone zone, float x, float y, float yaw,
		int startx, int starty, int endx, int endy)
	{
		int ix = (int)x;
		int iy = (int)y;
		if (ix < startx || iy < starty || ix >= endx || iy >= endy)
		{
			return;
		}
		if (gs.zd.GetDistanceToRoad(ix, iy) <= GateWidth)
		{
			return;
		}

		if (UnityZoneGenService.WorldGenTest)
		{
			// The object grid runs [x, z] in world axes; the rotation cell packs the yaw and
			// tilt in 4-degree steps from -360.
			if (gs.zd.worldObjects == null || iy >= gs.zd.worldObjects.GetLength(0) ||
				ix + 1 >= gs.zd.worldObjects.GetLength(1))
			{
				return;
			}
			gs.zd.worldObjects[iy, ix] = 2000 + FenceLength;
			gs.zd.worldObjects[iy, ix + 1] = (int)((yaw + 360) / 4) + ((360 / 4) << 8);
			return;
		}

		float height = gs.zd.heights[ix, iy] * gs.zd.size.Y;
		StaticWorldObjectStub stub = new StaticWorldObjectStub(fenceType.ArtUrl, "Fence" + ix + "x" + iy,
			new MyPointF(y, height, x), new MyPointF(0, yaw, 0), "clutterprefabs", 1.0f, null);
		gen.AddStaticWorldObject(gs, stub);
	}
}
