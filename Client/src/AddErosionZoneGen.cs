using System;
using Domain;
using Domain.Rpg;

/// <summary>
/// Thermal erosion: where ground drops more than Talus world units to a neighbouring cell, part
/// of the excess slides down, softening cliffs and wall faces. Roads and the cells beside them
/// keep their heights.
/// </summary>
public class AddErosionZoneGen : IZoneGenerator
{
	public const int Passes = 4;
	/// <summary>
	/// Height step in world units between neighbouring cells that stays as it is.
	/// </summary>
	public const float Talus = 1.2f;
	/// <summary>
	/// Share of the excess moved in one pass.
	/// </summary>
	public const float Rate = 0.25f;

	public AddErosionZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zd.heights == null || gs.zd.size == null || gs.zd.size.Y <= 0)
		{
			return;
		}
		int w = gs.zd.hwid;
		int h = gs.zd.hhgt;
		float talus = Talus / gs.zd.size.Y;
		float[,] heights = gs.zd.heights;
		float[,] change = new float[w, h];
		int[] nx = new int[] { 1, -1, 0, 0 };
		int[] ny = new int[] { 0, 0, 1, -1 };

		for (int pass = 0; pass < Passes; pass++)
		{
			Array.Clear(change, 0, change.Length);
			for (int x = 1; x < w - 1; x++)
			{
				for (int y = 1; y < h - 1; y++)
				{
					if (gs.zd.GetDistanceToRoad(x, y) <= 2)
					{
						continue;
					}
					float ht = heights[x, y];
					for (int k = 0; k < 4; k++)
					{
						int ax = x + nx[k];
						int ay = y + ny[k];
						float diff = ht - heights[ax, ay];
						if (diff <= talus || gs.zd.GetDistanceToRoad(ax, ay) <= 2)
						{
							continue;
						}
						float moved = (diff - talus) * Rate / 4;
						change[x, y] -= moved;
						change[ax, ay] += moved;
					}
				}
			}
			for (int x = 0; x < w; x++)
			{
				for (int y = 0; y < h; y++)
				{
					heights[x, y] += change[x, y];
				}
			}
		}
	}
}
