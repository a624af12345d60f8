using System;
using System.Collections.Generic;
using System.Reflection;

namespace Domain.Rpg
{
	/// <summary>
	/// The working data of zone generation (gs.zd): the world, zone and zone type being built, the
	/// heightmap (0..1 of BaseMaxHeight) and splat alphas, what has been placed, and the tuning
	/// constants the generation steps share. The grids are indexed [z, x] like the terrain's own
	/// heightmaps and alphamaps: the first index runs along the world's Z axis, the second along X.
	/// Splat layers: 0 base, 1 dirt, 2 road, 3 rock, 4 sand, 5 blue, 6 and 7 zone overrides.
	/// The client subclass answers height queries from its terrain objects; this class answers them
	/// from the heightmap.
	/// </summary>
	public class ZoneGenData
	{
		/// <summary>
		/// Terrain patches per side of the largest world; the patch managers scan this many.
		/// </summary>
		private const int TerrainGridMax = 128;

		/// <summary>
		/// Prefab variants per tree art url ("Oak0Prefab" .. "Oak4Prefab").
		/// </summary>
		private const int TreeScaleSteps = 5;

		/// <summary>
		/// Samples per side of one saved terrain patch.
		/// </summary>
		private const int PatchSize = 129;

		/// <summary>
		/// Road distance of cells with no road nearby, the value SetupData starts them at.
		/// </summary>
		private const float NoRoadDistance = 100f;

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
		/// <summary>
		/// Water level in world units.
		/// </summary>
		public float WaterHeight;

		// Tuning constants of the generation steps.
		/// <summary>
		/// Height of a heightmap value of 1, in world units.
		/// </summary>
		public float BaseMaxHeight = 200f;
		/// <summary>
		/// Heightmap value the base terrain starts from, leaving room below for water and lower
		/// areas.
		/// </summary>
		public float BaseHeightStartPercent = 0.25f;
		/// <summary>
		/// Width of the border strip that is kept clear and that players cannot walk into, as a
		/// fraction of the zone size. The exit triggers stand in the last few units of the zone, so
		/// this stays small.
		/// </summary>
		public float ZoneEdgePercent = 0.005f;
		/// <summary>
		/// Slope in degrees from which ground gets the rock texture.
		/// </summary>
		public float MinSteepnessForTexture = 30f;
		/// <summary>
		/// Heightmap depth of a full road dip (0.6 units).
		/// </summary>
		public float RoadDipHeight = 0.003f;
		public float MaxRoadDipPercent = 1.0f;
		/// <summary>
		/// Dirt share painted on ground beside roads.
		/// </summary>
		public float RoadBorderBaseDirtPercent = 0.5f;
		/// <summary>
		/// Depth in world units below the water line where sand starts, and the depth over which
		/// it comes in fully.
		/// </summary>
		public float SandBelowWaterLineStartDepth = 0.3f;
		public float FullSandBelowWaterlineNumerator = 2f;
		/// <summary>
		/// How many zone types may override the base texture at once (splat layers 6 and 7).
		/// </summary>
		public int MaxOverrideZones = 2;
		public float OverrideTerrainChance = 0.3f;
		public float OverrideTreeZoneChance = 0.5f;
		public float MaxOverrideTreeTypeChance = 0.15f;
		public float OverrideLightScale = 1.0f;
		/// <summary>
		/// Chance that a diagram edge becomes a mountain wall, and the chances that a wall gets no
		/// height or a random one.
		/// </summary>
		public float CenterConnectChance = 1.0f;
		public float WallZeroHeightChance = 0.1f;
		public float WallRandomHeightChance = 0.2f;
		/// <summary>
		/// Exit trigger objects are named after their wall plus this suffix ("nExitTrigger").
		/// </summary>
		public string ExitTriggerSuffix = "ExitTrigger";
		public bool UseCleftDirt;

		// Terrain patches: the terrain objects, their TerrainData and the patch records, by grid
		// cell. The client keeps Unity objects in the first two.
		public int TerrainGridSize;
		public object[,] terrainData;
		public object[,] terrains;
		public TerrainPatchData[,] terrainPatches;
		public Dictionary<string, object> zoneTerrainCache;

		// Whole-world generation: zone id per heightmap cell, zone centres and their diagram.
		public short[,] worldZoneIds;
		public List<Location> zoneCenters;
		public object Voronoi;
		public bool[,] checkedAdjacencies;
		public List<Location> locations;

		// Walls: hill height added along walls, wall centre cells, distance across the hill (0 at
		// the centre, 1 at its foot), and the wall lines drawn.
		public float[,] wallHillHeights;
		public bool[,] isWallCenter;
		public float[,] wallDistancePercent;
		public List<int[]> wallEndpoints;
		public int wallEdgeCount;

		// Roads: distance in cells from each cell to the nearest road (0 on a road), the road
		// paths (points in heightmap cells; Z is 1 on the centre line and -1 on the edges), the
		// roads AddRoads made, the paths bridges may cross, bridges placed, crevice crossings that
		// need a bridge, and the ramps.
		public float[,] roadDistances;
		public List<IList<MyPointF>> allRoads;
		public List<IList<MyPointF>> createdRoads;
		public List<IList<MyPointF>> bridgeRoads;
		public List<MyPointF> currBridges;
		public List<MyPointF> creviceBridges;
		public List<MyPoint> RampTops;
		public List<MyPoint> RampBottoms;

		// Placed objects and plants: object code per cell (see WorldStaticObjectManager), grass
		// amounts of the two grass types, patches whose objects are placed, streaming queues.
		public int[,] worldObjects;
		public short[,,] grassAmounts;
		public bool[,] addedObjects;
		public List<MyPoint> addTerrainPatchList;
		public List<MyPoint> removeTerrainPatchList;
		public List<MyPoint> addWorldObjectsList;
		public List<MyPoint> removeWorldObjectsList;

		public List<ZoneOverride> currOverrides;
		public MyColorF perturbColor;

		public ZoneGenData()
		{
			size = new MyPointF(0, 0, 0);
			locations = new List<Location>();
			terrainData = new object[TerrainGridMax, TerrainGridMax];
			terrains = new object[TerrainGridMax, TerrainGridMax];
			terrainPatches = new TerrainPatchData[TerrainGridMax, TerrainGridMax];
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
		/// Sets every splat layer of the alphamap cell to 0.
		/// </summary>
		public void ClearAlphasAt(GameState gs, int x, int y)
		{
			if (alphas == null || x < 0 || y < 0 || x >= alphas.GetLength(0) || y >= alphas.GetLength(1))
			{
				return;
			}
			for (int k = 0; k < alphas.GetLength(2); k++)
			{
				alphas[x, y, k] = 0;
			}
		}

		/// <summary>
		/// Distance in cells from the cell to the nearest road, 0 on a road, as SetupRoadDistances
		/// last measured it; cells are clamped into the map.
		/// </summary>
		public float GetDistanceToRoad(int x, int y)
		{
			if (roadDistances == null)
			{
				return NoRoadDistance;
			}
			x = MathUtils.Clamp(0, x, roadDistances.GetLength(0) - 1);
			y = MathUtils.Clamp(0, y, roadDistances.GetLength(1) - 1);
			return roadDistances[x, y];
		}

		/// <summary>
		/// The lowest heightmap value on a road, or the lowest of the whole map when the zone has
		/// no roads. Water is set just below it, so roads never flood.
		/// </summary>
		public float GetMinRoadHeight(GameState gs)
		{
			if (heights == null)
			{
				return 0;
			}
			float minRoad = float.MaxValue;
			float minAll = float.MaxValue;
			int w = heights.GetLength(0);
			int h = heights.GetLength(1);
			bool haveRoads = roadDistances != null && roadDistances.GetLength(0) == w && roadDistances.GetLength(1) == h;
			for (int x = 0; x < w; x++)
			{
				for (int y = 0; y < h; y++)
				{
					float ht = heights[x, y];
					if (ht < minAll)
					{
						minAll = ht;
					}
					if (haveRoads && roadDistances[x, y] <= 0 && ht < minRoad)
					{
						minRoad = ht;
					}
				}
			}
			if (minRoad < float.MaxValue)
			{
				return minRoad;
			}
			return minAll < float.MaxValue ? minAll : 0;
		}

		/// <summary>
		/// Mean weight of one splat layer over the square of the given radius around the cell.
		/// </summary>
		public float GetAverageSplatNear(GameState gs, int x, int y, int radius, int layer)
		{
			if (alphas == null || layer < 0 || layer >= alphas.GetLength(2))
			{
				return 0;
			}
			float total = 0;
			int count = 0;
			for (int i = Math.Max(0, x - radius); i <= Math.Min(alphas.GetLength(0) - 1, x + radius); i++)
			{
				for (int j = Math.Max(0, y - radius); j <= Math.Min(alphas.GetLength(1) - 1, y + radius); j++)
				{
					total += alphas[i, j, layer];
					count++;
				}
			}
			return count > 0 ? total / count : 0;
		}

		/// <summary>
		/// Mean heightmap value over the square of the given radius around the cell.
		/// </summary>
		public float GetAverageHeightNear(int x, int y, int radius)
		{
			if (heights == null)
			{
				return 0;
			}
			float total = 0;
			int count = 0;
			for (int i = Math.Max(0, x - radius); i <= Math.Min(heights.GetLength(0) - 1, x + radius); i++)
			{
				for (int j = Math.Max(0, y - radius); j <= Math.Min(heights.GetLength(1) - 1, y + radius); j++)
				{
					total += heights[i, j];
					count++;
				}
			}
			return count > 0 ? total / count : 0;
		}

		/// <summary>
		/// Which prefab variant of a tree type a zone uses, 0..4: fixed by the zone seed, so a zone
		/// always shows the same variant and neighbouring zones differ.
		/// </summary>
		public int GetIndexForTree(GameState gs, Zone zone, TreeType treeType)
		{
			if (zone == null || treeType == null)
			{
				return 0;
			}
			MyRandom rand = new MyRandom(zone.Seed % 100000000 + treeType.Id * 7919);
			return rand.Next() % TreeScaleSteps;
		}

		/// <summary>
		/// Distance, as a fraction of the zone size, from the point (fractions px, py of the
		/// heightmap's first and second axes) to the nearest wall centre line: the zone's outer
		/// walls and its wall segments.
		/// </summary>
		public float DistanceToWallCenter(float px, float py)
		{
			float dist = Math.Min(Math.Min(px, 1 - px), Math.Min(py, 1 - py));
			if (dist < 0)
			{
				dist = 0;
			}
			if (zone != null && zone.WallSegments != null)
			{
				foreach (WallSegment ws in zone.WallSegments)
				{
					if (ws == null)
					{
						continue;
					}
					float d = DistanceToSegment(px, py, ws.SX, ws.SY, ws.EX, ws.EY);
					if (d < dist)
					{
						dist = d;
					}
				}
			}
			return dist;
		}

		private static float DistanceToSegment(float px, float py, float sx, float sy, float ex, float ey)
		{
			float dx = ex - sx;
			float dy = ey - sy;
			float len2 = dx * dx + dy * dy;
			float t = 0;
			if (len2 > 0)
			{
				t = MathUtils.Clamp(0f, ((px - sx) * dx + (py - sy) * dy) / len2, 1f);
			}
			float cx = sx + t * dx - px;
			float cy = sy + t * dy - py;
			return (float)Math.Sqrt(cx * cx + cy * cy);
		}

		/// <summary>
		/// How much of a height change applies at a heightmap cell: 1 inside the zone, easing to 0
		/// at the border over twice the edge strip, so noise and hills leave the raised edge and
		/// the seams at the border alone.
		/// </summary>
		public float EdgeHeightmapAdjustPercent(GameState gs, int x, int y)
		{
			if (hwid < 2 || hhgt < 2)
			{
				return 1;
			}
			float edge = Math.Min(Math.Min(x, hwid - 1 - x), Math.Min(y, hhgt - 1 - y));
			float band = Math.Max(1, 2 * ZoneEdgePercent * Math.Max(hwid, hhgt));
			return MathUtils.GetSmoothScalePercent(0, band, edge);
		}

		/// <summary>
		/// Bytes of one saved terrain patch of 129 x 129 samples: 2 height bytes, 4 alpha bytes,
		/// 1 zone id byte and 2 object bytes per sample.
		/// </summary>
		public int GetPatchFilesize(GameState gs)
		{
			return PatchSize * PatchSize * (2 + 4 + 1 + 2);
		}

		/// <summary>
		/// Keeps the terrain object of grid cell (x, y); the cell gets its patch record on first
		/// use.
		/// </summary>
		public void SetTerrain(int x, int y, object terrain)
		{
			if (x < 0 || y < 0 || x >= terrains.GetLength(0) || y >= terrains.GetLength(1))
			{
				return;
			}
			terrains[x, y] = terrain;
			if (terrainPatches[x, y] == null)
			{
				terrainPatches[x, y] = new TerrainPatchData() { WorldId = worldId, X = x, Y = y };
			}
		}

		/// <summary>
		/// Keeps the TerrainData of grid cell (x, y).
		/// </summary>
		public void SetTerrainData(int x, int y, object data)
		{
			if (x < 0 || y < 0 || x >= terrainData.GetLength(0) || y >= terrainData.GetLength(1))
			{
				return;
			}
			terrainData[x, y] = data;
		}

		/// <summary>
		/// Sets one property (or field) of the TerrainData of grid cell (x, y), such as
		/// "splatPrototypes" or "treeInstances". A cell without data is left alone.
		/// </summary>
		public void SetTerrainData(int x, int y, string property, object value)
		{
			if (string.IsNullOrEmpty(property) || x < 0 || y < 0 ||
				x >= terrainData.GetLength(0) || y >= terrainData.GetLength(1))
			{
				return;
			}
			object data = terrainData[x, y];
			if (data == null)
			{
				return;
			}
			Type type = data.GetType();
			PropertyInfo prop = type.GetProperty(property, BindingFlags.Public | BindingFlags.Instance);
			if (prop != null && prop.CanWrite)
			{
				prop.SetValue(data, value, null);
				return;
			}
			FieldInfo field = type.GetField(property, BindingFlags.Public | BindingFlags.Instance);
			if (field != null)
			{
				field.SetValue(data, value);
			}
		}

		/// <summary>
		/// Height in world units at world position (xpos along X, ypos along Z), interpolated
		/// between the four nearest heightmap samples; 0 before the heights are set.
		/// </summary>
		public virtual float GetInterpolatedHeight(float xpos, float ypos)
		{
			if (!HaveSetHeights || heights == null || size == null || size.X <= 0)
			{
				return 0;
			}
			int zn = heights.GetLength(0);
			int xn = heights.GetLength(1);
			float depth = size.Z > 0 ? size.Z : size.X;
			float fx = MathUtils.Clamp(0f, xpos / size.X * (xn - 1), xn - 1);
			float fz = MathUtils.Clamp(0f, ypos / depth * (zn - 1), zn - 1);
			int x0 = (int)fx;
			int z0 = (int)fz;
			int x1 = Math.Min(x0 + 1, xn - 1);
			int z1 = Math.Min(z0 + 1, zn - 1);
			float tx = fx - x0;
			float tz = fz - z0;
			float near = heights[z0, x0] * (1 - tx) + heights[z0, x1] * tx;
			float far = heights[z1, x0] * (1 - tx) + heights[z1, x1] * tx;
			return (near * (1 - tz) + far * tz) * size.Y;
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
			int w = heights.GetLength(1);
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
