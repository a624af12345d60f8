// Stands in for Unity's terrain: TerrainData keeps heights, alphamaps (splat weights), splat and tree prototypes and tree instances as arrays that read back what was set, and answers height, normal and steepness queries from them; Terrain places a TerrainData in the world.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public sealed class TerrainData : Object
	{
		private int _heightmapResolution = 33;
		private float[,] _heights = new float[33, 33];
		private int _alphamapResolution = 16;
		private float[,,] _alphamaps = new float[16, 16, 0];
		private SplatPrototype[] _splats = new SplatPrototype[0];
		private DetailPrototype[] _details = new DetailPrototype[0];
		private int[][,] _detailLayers = new int[0][,];

		public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);

		public float thickness { get; set; } = 1f;

		public int baseMapResolution { get; set; } = 1024;

		public int detailResolution { get; private set; }

		public TreeInstance[] treeInstances { get; set; } = new TreeInstance[0];

		/// <summary>
		/// Unity keeps 2^n+1 between 33 and 4097; changing it starts the heights again at zero.
		/// </summary>
		public int heightmapResolution
		{
			get { return _heightmapResolution; }
			set
			{
				int res = 33;
				while (res < 4097 && res < value)
				{
					res = (res - 1) * 2 + 1;
				}
				if (res != _heightmapResolution)
				{
					_heightmapResolution = res;
					_heights = new float[res, res];
				}
			}
		}

		/// <summary>
		/// Between 16 and 2048; changing it starts the alphamaps again (all on the first layer).
		/// </summary>
		public int alphamapResolution
		{
			get { return _alphamapResolution; }
			set
			{
				int res = Math.Max(16, Math.Min(2048, value));
				if (res != _alphamapResolution)
				{
					_alphamapResolution = res;
					ResetAlphamaps();
				}
			}
		}

		public int alphamapWidth
		{
			get { return _alphamapResolution; }
		}

		public SplatPrototype[] splatPrototypes
		{
			get { return (SplatPrototype[])_splats.Clone(); }
			set
			{
				_splats = value == null ? new SplatPrototype[0] : (SplatPrototype[])value.Clone();
				if (_alphamaps.GetLength(2) != _splats.Length)
				{
					ResetAlphamaps();
				}
			}
		}

		private void ResetAlphamaps()
		{
			_alphamaps = new float[_alphamapResolution, _alphamapResolution, _splats.Length];
			if (_splats.Length > 0)
			{
				for (int y = 0; y < _alphamapResolution; y++)
				{
					for (int x = 0; x < _alphamapResolution; x++)
					{
						_alphamaps[y, x, 0] = 1f;
					}
				}
			}
		}

		/// <summary>
		/// heights[y, x], each 0..1 of size.y, placed from (xBase, yBase).
		/// </summary>
		public void SetHeights(int xBase, int yBase, float[,] heights)
		{
			int h = heights.GetLength(0);
			int w = heights.GetLength(1);
			if (xBase < 0 || yBase < 0 || xBase + w > _heightmapResolution || yBase + h > _heightmapResolution)
			{
				throw new ArgumentException("X or Y base out of bounds. Setting up to " + (xBase + w) + "x" + (yBase + h) + " while map size is " + _heightmapResolution + "x" + _heightmapResolution);
			}
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					_heights[yBase + y, xBase + x] = Mathf.Clamp01(heights[y, x]);
				}
			}
		}

		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			float[,] result = new float[height, width];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					result[y, x] = _heights[yBase + y, xBase + x];
				}
			}
			return result;
		}

		/// <summary>
		/// map[y, x, layer] with one layer per splat prototype, placed from (x, y).
		/// </summary>
		public void SetAlphamaps(int x, int y, float[,,] map)
		{
			int h = map.GetLength(0);
			int w = map.GetLength(1);
			int layers = map.GetLength(2);
			if (layers != _splats.Length)
			{
				throw new ArgumentException("Splatmap layer count doesn't match the number of splat prototypes");
			}
			if (x < 0 || y < 0 || x + w > _alphamapResolution || y + h > _alphamapResolution)
			{
				throw new ArgumentException("X or Y base out of bounds");
			}
			for (int j = 0; j < h; j++)
			{
				for (int i = 0; i < w; i++)
				{
					for (int l = 0; l < layers; l++)
					{
						_alphamaps[y + j, x + i, l] = map[j, i, l];
					}
				}
			}
		}

		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			int layers = _alphamaps.GetLength(2);
			float[,,] result = new float[height, width, layers];
			for (int j = 0; j < height; j++)
			{
				for (int i = 0; i < width; i++)
				{
					for (int l = 0; l < layers; l++)
					{
						result[j, i, l] = _alphamaps[y + j, x + i, l];
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Changing the resolution starts the detail layers again (empty).
		/// </summary>
		public void SetDetailResolution(int detailResolution, int resolutionPerPatch)
		{
			this.detailResolution = Math.Max(0, Math.Min(4048, detailResolution));
			ResetDetails();
		}

		public DetailPrototype[] detailPrototypes
		{
			get { return (DetailPrototype[])_details.Clone(); }
			set
			{
				_details = value == null ? new DetailPrototype[0] : (DetailPrototype[])value.Clone();
				ResetDetails();
			}
		}

		private void ResetDetails()
		{
			_detailLayers = new int[_details.Length][,];
			for (int i = 0; i < _details.Length; i++)
			{
				_detailLayers[i] = new int[detailResolution, detailResolution];
			}
		}

		/// <summary>
		/// details[y, x]: how many of that detail (grass) stand on each cell, placed from (xBase, yBase).
		/// </summary>
		public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details)
		{
			if (layer < 0 || layer >= _detailLayers.Length)
			{
				throw new ArgumentException("Invalid detail layer index " + layer);
			}
			int[,] target = _detailLayers[layer];
			for (int y = 0; y < details.GetLength(0); y++)
			{
				for (int x = 0; x < details.GetLength(1); x++)
				{
					if (yBase + y < detailResolution && xBase + x < detailResolution)
					{
						target[yBase + y, xBase + x] = details[y, x];
					}
				}
			}
		}

		public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
		{
			int[,] result = new int[height, width];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					result[y, x] = _detailLayers[layer][yBase + y, xBase + x];
				}
			}
			return result;
		}

		/// <summary>
		/// Height in world units at (x, y) given as 0..1 of the terrain, bilinear between samples.
		/// </summary>
		public float GetInterpolatedHeight(float x, float y)
		{
			return Sample(x, y) * size.y;
		}

		private float Sample(float x, float y)
		{
			int last = _heightmapResolution - 1;
			float fx = Mathf.Clamp01(x) * last;
			float fy = Mathf.Clamp01(y) * last;
			int x0 = Math.Min((int)fx, last - 1);
			int y0 = Math.Min((int)fy, last - 1);
			float tx = fx - x0;
			float ty = fy - y0;
			float a = _heights[y0, x0] + (_heights[y0, x0 + 1] - _heights[y0, x0]) * tx;
			float b = _heights[y0 + 1, x0] + (_heights[y0 + 1, x0 + 1] - _heights[y0 + 1, x0]) * tx;
			return a + (b - a) * ty;
		}

		/// <summary>
		/// Surface normal at (x, y) given as 0..1 of the terrain, from the height slopes.
		/// </summary>
		public Vector3 GetInterpolatedNormal(float x, float y)
		{
			float step = 1f / (_heightmapResolution - 1);
			float dhdx = (Sample(x + step, y) - Sample(x - step, y)) * size.y / (2f * step * size.x);
			float dhdz = (Sample(x, y + step) - Sample(x, y - step)) * size.y / (2f * step * size.z);
			return new Vector3(-dhdx, 1f, -dhdz).normalized;
		}

		/// <summary>
		/// Slope in degrees (0 flat, 90 vertical) at (x, y) given as 0..1 of the terrain.
		/// </summary>
		public float GetSteepness(float x, float y)
		{
			Vector3 n = GetInterpolatedNormal(x, y);
			return (float)(Math.Acos(Mathf.Clamp(n.y, -1f, 1f)) * 180.0 / Math.PI);
		}
	}

	public sealed class SplatPrototype
	{
		public Texture2D texture { get; set; }

		public Texture2D normalMap { get; set; }

		public Vector2 tileSize { get; set; } = new Vector2(15f, 15f);

		public Vector2 tileOffset { get; set; }
	}

	public sealed class TreePrototype
	{
		public GameObject prefab { get; set; }

		public float bendFactor { get; set; }
	}

	public struct TreeInstance
	{
		public Vector3 position;
		public int prototypeIndex;
	}

	public sealed class DetailPrototype
	{
		public Texture2D prototypeTexture { get; set; }

		public DetailRenderMode renderMode { get; set; } = DetailRenderMode.Grass;
	}

	public enum DetailRenderMode
	{
		GrassBillboard = 0,
		VertexLit = 1,
		Grass = 2
	}

	public sealed class Terrain : Behaviour
	{
		public enum MaterialType
		{
			BuiltInStandard = 0,
			BuiltInLegacyDiffuse = 1,
			BuiltInLegacySpecular = 2,
			Custom = 3
		}

		public TerrainData terrainData { get; set; }

		public MaterialType materialType { get; set; }

		public Material materialTemplate { get; set; }

		public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;

		public float heightmapPixelError { get; set; } = 5f;

		public float basemapDistance { get; set; } = 1000f;

		public float detailObjectDistance { get; set; } = 80f;

		public float detailObjectDensity { get; set; } = 1f;

		public float treeDistance { get; set; } = 5000f;

		public float treeBillboardDistance { get; set; } = 50f;

		public float treeCrossFadeLength { get; set; } = 5f;

		public int treeMaximumFullLODCount { get; set; } = 50;

		public Terrain leftNeighbor { get; private set; }

		public Terrain topNeighbor { get; private set; }

		public Terrain rightNeighbor { get; private set; }

		public Terrain bottomNeighbor { get; private set; }

		/// <summary>
		/// Terrain height in world units under the world position (its x and z).
		/// </summary>
		public float SampleHeight(Vector3 worldPosition)
		{
			if (terrainData == null)
			{
				return 0f;
			}
			Vector3 p = worldPosition - transform.position;
			Vector3 s = terrainData.size;
			return terrainData.GetInterpolatedHeight(s.x == 0f ? 0f : p.x / s.x, s.z == 0f ? 0f : p.z / s.z);
		}

		public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom)
		{
			leftNeighbor = left;
			topNeighbor = top;
			rightNeighbor = right;
			bottomNeighbor = bottom;
		}

		public void Flush()
		{
		}
	}

	public sealed class TerrainCollider : Collider
	{
		public TerrainData terrainData { get; set; }
	}
}
