using System;
using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// The working data of zone generation (gs.zd): the world, zone and zone type being built, the
	/// heightmap (0..1 of the maximum height) and splat alphas, and what has been placed. The
	/// client subclass answers height queries from its terrain objects; this class answers them
	/// from the heightmap.
	/// </summary>
	public class ZoneGenData
	{
		public int worldId;
		public int zoneId;
		public World world;
		public Zone zone;
		public ZoneType zoneType;
		public ZoneType currentZoneType;

		// Heightmap, alphamap and detail map sizes in samples.
		public int hwid;
		public int hhgt;
		public int awid;
		public int ahgt;
		public int dwid;
		public int dhgt;
		/// <summary>
		/// Zone size in world units: X and Z across, Y the height of a heightmap value of 1.
		/// </summary>
		public MyPointF size;

		public float[,] heights;
		public float[,,] alphas;
		public bool HaveSetHeights;
		public bool HaveSetAlphaSplats;
		public float WaterHeight;

		public int TerrainGridSize;
		public object terrainData;
		public object terrains;

		public List<Location> locations;
		public int[,] worldObjects;
		public bool[,] addedObjects;
		public List<MyPoint> addTerrainPatchList;
		public List<MyPoint> removeTerrainPatchList;
		public List<MyPoint> addWorldObjectsList;
		public List<MyPoint> removeWorldObjectsList;

		public ZoneGenData()
		{
			size = new MyPointF(0, 0, 0);
			locations = new List<Location>();
			addTerrainPatchList = new List<MyPoint>();
			removeTerrainPatchList = new List<MyPoint>();
			addWorldObjectsList = new List<MyPoint>();
			removeWorldObjectsList = new List<MyPoint>();
		}

		public static string GetMinimapFilename(int worldId)
		{
			return "Minimap" + worldId + ".png";
		}

		public void AddWorldLocation(GameState gs, Location loc)
		{
			if (loc == null)
			{
				return;
			}
			if (locations == null)
			{
				locations = new List<Location>();
			}
			if (!locations.Contains(loc))
			{
				locations.Add(loc);
			}
		}

		/// <summary>
		/// Height in world units at world position (xpos, ypos), interpolated between the four
		/// nearest heightmap samples; 0 before the heights are set.
		/// </summary>
		public virtual float GetInterpolatedHeight(float xpos, float ypos)
		{
			if (!HaveSetHeights || heights == null || size == null || size.X <= 0)
			{
				return 0;
			}
			int w = heights.GetLength(0);
			int h = heights.GetLength(1);
			float depth = size.Z > 0 ? size.Z : size.X;
			float fx = MathUtils.Clamp(0f, xpos / size.X * (w - 1), w - 1);
			float fy = MathUtils.Clamp(0f, ypos / depth * (h - 1), h - 1);
			int x0 = (int)fx;
			int y0 = (int)fy;
			int x1 = Math.Min(x0 + 1, w - 1);
			int y1 = Math.Min(y0 + 1, h - 1);
			float tx = fx - x0;
			float ty = fy - y0;
			float top = heights[x0, y0] * (1 - tx) + heights[x1, y0] * tx;
			float bottom = heights[x0, y1] * (1 - tx) + heights[x1, y1] * tx;
			return (top * (1 - ty) + bottom * ty) * size.Y;
		}

		public virtual float SampleHeight(float x, float y, float z)
		{
			return GetInterpolatedHeight(x, z);
		}

		/// <summary>
		/// Slope in degrees at world position (xpos, ypos), from the height change over one
		/// heightmap cell in each direction.
		/// </summary>
		public virtual float GetSteepness(float xpos, float ypos)
		{
			if (!HaveSetHeights || heights == null || size == null || size.X <= 0)
			{
				return 0;
			}
			int w = heights.GetLength(0);
			if (w < 2)
			{
				return 0;
			}
			float cell = size.X / (w - 1);
			float dx = GetInterpolatedHeight(xpos + cell, ypos) - GetInterpolatedHeight(xpos - cell, ypos);
			float dy = GetInterpolatedHeight(xpos, ypos + cell) - GetInterpolatedHeight(xpos, ypos - cell);
			double grad = Math.Sqrt(dx * dx + dy * dy) / (2 * cell);
			return (float)(Math.Atan(grad) * 180.0 / Math.PI);
		}

		/// <summary>
		/// Joins neighbouring terrain patches so their seams match; only the client has terrain
		/// objects to join.
		/// </summary>
		public virtual void SetAllTerrainNeighbors(GameState gs)
		{
		}

		public virtual void SetOneTerrainNeighbors(GameState gs, int gx, int gy)
		{
		}
	}
}
