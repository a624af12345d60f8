/*
 * Holds Unity-specific zone state: a grid of terrain tiles with their TerrainData, grids and
 * caches of world objects, and a pool of reusable terrains. Height and steepness queries map world
 * coordinates onto one tile and ask that tile, returning 0 before heights are set, off the grid,
 * or for a missing tile. The normal query takes grid fractions instead and throws before heights
 * are set. SetOneTerrainNeighbors links each tile to adjacent cells for seamless edges.
 * CacheTerrain and GetCachedTerrain park spent terrains below the world with zeroed heights and
 * hand them out last-in first-out, and ResetData clears these caches between loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;

public class UnityZoneGenData : ZoneGenData {

    #region Fields

    public GameObject worldObjectRoot;
    /// <summary>
    /// Each cell holds a parent object; ResetData destroys its children but keeps the cell objects.
    /// </summary>
    public GameObject[,] worldObjectGrid;
    public GameObject worldObjectCacheRoot;
    /// <summary>
    /// Lists of GameObjects keyed by string; ResetData replaces this with an empty dictionary.
    /// </summary>
    public Dictionary<string, List<GameObject>> worldObjectCache;
    
    /// <summary>
    /// A 129x129 array allocated on the first CacheTerrain call and reused to flatten every parked
    /// terrain.
    /// </summary>
    private float[ , ] _zeroHeights;
    /// <summary>
    /// A stack of parked terrains, pushed by CacheTerrain and popped from the end by
    /// GetCachedTerrain.
    /// </summary>
    private List<Terrain> _cachedTerrains;

    #endregion

    #region Constructors

    public UnityZoneGenData()
        : base() {
    }
    #endregion

    #region Methods

    /// <summary>
    /// The tile index is the integer part of pos/128, and the remainder is kept within 0.2 to 127.8
    /// before being scaled to 0 to 1 for TerrainData.GetSteepness. For example, xpos 300 gives tile
    /// 2 and offset 44, queried at about 0.344.
    /// </summary>
    public override float GetSteepness(float xpos, float ypos) {
        if (!HaveSetHeights) {
            return 0;
        }

        // Because the cast truncates toward zero, positions between -128 and 0 fall into tile 0
        // and end up clamped to its edge instead of being rejected.
        int xx = (int)(xpos / 128);
        int yy = (int)(ypos / 128);
        float xpct = xpos - xx * 128;
        float ypct = ypos - yy * 128;
        if (xpct < 0.1f) {
            xpct += 0.1f;
        }
        if (ypct < 0.1f) {
            ypct += 0.1f;
        }

        if (xx < 0 || yy < 0 || xx >= TerrainGridSize || yy >= TerrainGridSize) {
            return 0;
        }
        if (terrainData == null) {
            return 0;
        }
        TerrainData t = ((object[,])terrainData)[xx, yy] as TerrainData;
        if (t == null) {
            return 0;
        }

        float edge = 0.2f;
        xpct = MathUtils.Clamp(edge, xpct, 128 - edge);
        ypct = MathUtils.Clamp(edge, ypct, 128 - edge);

        // concern: input coords, .1 and .9 same answer?
        return t.GetSteepness(xpct / 128, ypct / 128);
    }

    /// <summary>
    /// Uses the same tile lookup as GetSteepness, but the offset is clamped to 0.1 to 127.9 and
    /// divided by 129, so offset 64 is queried at about 0.496.
    /// </summary>
    public override float GetInterpolatedHeight(float xpos, float ypos) {
        if (!HaveSetHeights) {
            return 0;
        }

        int xx = (int)(xpos / 128);
        int yy = (int)(ypos / 128);
        float xpct = xpos - xx * 128;
        float ypct = ypos - yy * 128;
        if (xpct < 0.1f) {
            xpct += 0.1f;
        }
        if (ypct < 0.1f) {
            ypct += 0.1f;
        }

        if (xx < 0 || yy < 0 || xx >= TerrainGridSize || yy >= TerrainGridSize) {
            return 0;
        }
        if (terrainData == null) {
            return 0;
        }
        TerrainData t = ((object[,])terrainData)[xx, yy] as TerrainData;
        if (t == null) {
            return 0;
        }
        xpct = MathUtils.Clamp(0.1f, xpct, 127.9f);
        ypct = MathUtils.Clamp(0.1f, ypct, 127.9f);
        return t.GetInterpolatedHeight(xpct / 129, ypct / 129);
    }

    /// <summary>
    /// The Terrain is picked by x/129 and z/129, and the full position is passed to
    /// Terrain.SampleHeight; y plays no part in choosing the tile.
    /// </summary>
    public override float SampleHeight(float x, float y, float z) {
        if (!HaveSetHeights) {
            return 0;
        }
        int index = (int)(x / 129);		// terrain index
        int index2 = (int)(z / 129);

        if (index < 0 || index2 < 0 || index >= TerrainGridSize || index2 >= TerrainGridSize) {
            return 0;
        }
        if (terrains == null) {
            return 0;
        }
        Terrain t = ((object[,])terrains)[index, index2] as Terrain;
        if (t == null) {
            return 0;
        }
        Vector3 v = new Vector3(x, y, z);
        return t.SampleHeight(v);
    }

    /// <summary>
    /// Takes fractions of the whole grid (0 to 1) rather than world units. The tile is the fraction
    /// divided by 1/TerrainGridSize, and the remainder is rescaled to a fraction within that tile.
    /// Example: with a grid size of 4, 0.6 gives tile 2 and local 0.4. It returns Vector3.up off
    /// the grid or for a missing tile.
    /// </summary>
    public Vector3 GetInterpolatedNormal(float xpct, float ypct) {

        if (!HaveSetHeights) {
            throw new Exception("You must set the terrain heights before interpolating height.");
        }

        if (!HaveSetHeights) {
            throw new Exception("Tried to calc steepness before setting heights!");
        }

        float pctPer = 1f / TerrainGridSize;

        int xx = (int)(xpct / pctPer);
        int yy = (int)(ypct / pctPer);
        xpct -= 1f * xx / TerrainGridSize;
        ypct -= 1f * yy / TerrainGridSize;
        xpct *= TerrainGridSize;
        ypct *= TerrainGridSize;

        if (xx < 0 || yy < 0 || xx >= TerrainGridSize || yy >= TerrainGridSize) {
            return Vector3.up;
        }
        if (terrainData == null) {
            return Vector3.up;
        }
        TerrainData t = ((object[,])terrainData)[xx, yy] as TerrainData;
        if (t == null) {
            return Vector3.up;
        }

        // concern: input coords, .1 and .9 same answer?
        return t.GetInterpolatedNormal(xpct, ypct);
    }

    // seam generation
    public override void SetAllTerrainNeighbors(GameState gs) {

        if (terrains == null) {
            return;
        }
        // Visits every cell of the square grid; empty cells are skipped inside
        // SetOneTerrainNeighbors.
        for (int i = 0; i < TerrainGridSize; i++) {
            for (int j = 0; j < TerrainGridSize; j++) {
                SetOneTerrainNeighbors(gs, i, j);
            }
        }
    }

    // gx/gy is terrain grid position, not player
    public override void SetOneTerrainNeighbors(GameState gs, int gx, int gy) {

        if (gs == null || gx < 0 || gy < 0 || terrains == null) {
            return;
        }
        object[,] grid = (object[,])terrains;
        Terrain terrain = grid[gx, gy] as Terrain;
        if (terrain == null) {
            return;
        }
        // Adjacent cells are taken along both indices, with null wherever a neighbour would lie
        // past the edge of the grid.
        Terrain left = (gy >= TerrainGridSize - 1) ? null : grid[gx, gy + 1] as Terrain;
        Terrain right = (gy <= 0) ? null : grid[gx, gy - 1] as Terrain;
        Terrain bottom = (gx <= 0) ? null : grid[gx - 1, gy] as Terrain;
        Terrain top = (gx >= TerrainGridSize - 1) ? null : grid[gx + 1, gy] as Terrain;

        terrain.SetNeighbors(bottom, left, top, right);
    }

    /// <summary>
    /// Returns 513 unless a world exists with at least 4 terrain blocks and WorldGenTest is on; in
    /// that case the world's own size is used.
    /// </summary>
    public int GetHeightmapSize(GameState gs) {
        if (world == null ||
            world.TerrainBlockCount < 4 ||
            !UnityZoneGenService.WorldGenTest) {

            return 513;
        }
        return world.GetWorldSize(gs);
    }

    /// <summary>
    /// Destroys parked terrains under TerrainCache and starts a new empty pool, replaces the four
    /// patch and world-object lists, empties the cache root, and clears the children of each grid
    /// cell.
    /// </summary>
    public void ResetData(GameState gs) {
        GameObject go = GameObjectUtils.FindSingleton("TerrainCache");
        if (go != null) {
            GameObjectUtils.DestroyAllChildren(go);
        }
        _cachedTerrains = new List<Terrain>();

        addTerrainPatchList = new List<MyPoint>();
        removeTerrainPatchList = new List<MyPoint>();
        addWorldObjectsList = new List<MyPoint>();
        removeWorldObjectsList = new List<MyPoint>();

        if (worldObjectCacheRoot != null) {
            GameObjectUtils.DestroyAllChildren(worldObjectCacheRoot);
        }

        if (worldObjectGrid != null) {
            for (int i = 0; i < worldObjectGrid.GetLength(0); i++) {
                for (int j = 0; j < worldObjectGrid.GetLength(1); j++) {
                    if (worldObjectGrid[i, j] != null) {
                        GameObjectUtils.DestroyAllChildren(worldObjectGrid[i, j]);
                    }
                }
            }
        }

        worldObjectCache = new Dictionary<string, List<GameObject>>();
    }

    /// <summary>
    /// Parks a terrain for reuse: its neighbour links are cleared, it moves under TerrainCache
    /// (created if missing) 10000 units down, and its heights are set to zero from 0,0. Objects
    /// without a Terrain or TerrainData are ignored.
    /// </summary>
    public void CacheTerrain(GameState gs, GameObject go) {

        if (gs == null || go == null) {
            return;
        }
        Terrain t = go.GetComponent<Terrain>();
        if (t == null || t.terrainData == null) {
            return;
        }
        t.SetNeighbors(null, null, null, null);    // clean up pointers

        GameObject go2 = GameObjectUtils.FindSingleton("TerrainCache");
        if (go2 == null) {
            go2 = new GameObject();
            go2.name = "TerrainCache";
        }
        go.transform.parent = go2.transform;
        go.transform.localPosition = new Vector3(0, -10000, 0);
        go.name = "CachedTerrain";

        if (_cachedTerrains == null) {
            _cachedTerrains = new List<Terrain>();
        }
        _cachedTerrains.Add(t);

        if (t.terrainData != null) {
            if (_zeroHeights == null) {
                _zeroHeights = new float[129, 129];
            }
            t.terrainData.SetHeights(0, 0, _zeroHeights);
        }
    }

    /// <summary>
    /// Pops the most recently cached terrain, or returns null when the pool is empty or has not
    /// been created yet.
    /// </summary>
    public Terrain GetCachedTerrain(GameState gs) {

        if (_cachedTerrains != null && _cachedTerrains.Count > 0) {
            Terrain t = _cachedTerrains[_cachedTerrains.Count - 1];
            _cachedTerrains.RemoveAt(_cachedTerrains.Count - 1);
            return t;
        }
        return null;
    }
    #endregion
}
