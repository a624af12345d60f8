/*
 * Hides and shows zone objects by distance from the player, using an 8x8 grid of cells laid over
 * the zone. Each cell owns an inactive pool object for hidden items and a root object for shown
 * ones, and items move between the two by reparenting. AddFadeItem files an object into a cell by
 * its position and gives it an ObjectFader that remembers that cell. A coroutine then checks one
 * cell per frame, showing near items and fading or hiding far ones. SetInactive and RemoveItem use
 * the fader's stored cell to find the entry again. itemGrid, the two singleton parents and the
 * static VisibilityDistanceScale are shared by all of these methods.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Services;
using System.Runtime.InteropServices;





/// <summary>
/// One grid cell: its coordinates, the pool parent holding its hidden items, the root parent
/// holding its shown items, and the items tracked in it.
/// </summary>
public class ObjectVisibilityData
{
    public int x;
    public int y;
    public GameObject pool;
    public GameObject root;

    public IList<FaderObject> list;
    public ObjectVisibilityData()
    {
        list = new List<FaderObject>();
    }
}
/// <summary>
/// Pairs a tracked object with its fader; the fader supplies the distance multiplier and the alpha
/// fading.
/// </summary>
public class FaderObject
{
    public GameObject go;
    public ObjectFader fader;
}

public class ObjectVisibilityService : IService
{
    public const string InactiveLayerName = "InactiveLayer";
    public const string ZoneRootName = "ZoneRoot";
    public const string ZonePoolName = "ZonePool";
    /// <summary>
    /// Base show distance; with a fader it is scaled by max(0.25, FadeDistMult) and
    /// VisibilityDistanceScale.
    /// </summary>
    public const float MaxVisibilityDistance = 65;
    /// <summary>
    /// Cap on show or hide changes made in one cell during one coroutine step; items past the cap
    /// wait for that cell's next turn.
    /// </summary>
    public const int MaxNumToShow = 40;
    /// <summary>
    /// Grid side length, giving 64 cells.
    /// </summary>
    public const int Size = 8;

    ObjectVisibilityData[,] itemGrid;

    GameObject zoneRoot;
    GameObject zonePool;

    /// <summary>
    /// If either singleton cannot be made, itemGrid stays null, and the methods that check it
    /// become no-ops.
    /// </summary>
    public ObjectVisibilityService(UnityGameState ugs)
    {
        zoneRoot = GameObjectUtils.CreateSingleton(ZoneRootName);
        zonePool = GameObjectUtils.CreateSingleton(ZonePoolName);
        if (zonePool == null || zoneRoot == null)
        {
            return;
        }

        // Children under the inactive pool stay inactive in the hierarchy whatever their own
        // active flag is.
        zonePool.SetActive(false);
        zonePool.isStatic = true;
        zonePool.layer = LayerMask.NameToLayer(InactiveLayerName);
        zoneRoot.isStatic = true;

        itemGrid = new ObjectVisibilityData[Size, Size];
        for(int x = 0; x < Size; x++)
        {
            for(int y = 0; y < Size; y++)
            {
                CreateVisibilityData(itemGrid, x, y);
            }
        }

        // Without a game state there is no coroutine, so visibility only changes through
        // UpdateAllVisiblity or FullUpdate.
        if(ugs != null) { ugs.StartCoroutine(UpdateVisibility()); }

    }

    /// <summary>
    /// Gathers the UserTile components returned for the zone root first, then those for the zone
    /// pool, skipping either source that returns null.
    /// </summary>
    public List<UserTile> GetUserTileObjects(GameState gs)
    {
        List<UserTile> retval = new List<UserTile>();
        IList<UserTile> poolItems =  GameObjectUtils.GetComponents<UserTile>(this.zoneRoot);
        IList<UserTile> rootItems = GameObjectUtils.GetComponents<UserTile>(this.zonePool);
        if(poolItems != null)
        {
            foreach(UserTile tile in poolItems)
            {
                retval.Add(tile);
            }
        }
        if(rootItems != null)
        {
            foreach (UserTile tile in rootItems)
            {
                retval.Add(tile);
            }
        }


        return retval;
    }

    /// <summary>
    /// Does nothing for out-of-range coordinates or a cell that already exists. Otherwise it builds
    /// an inactive pool, for example ZonePool3x5 under ZonePool, and a root, ZoneRoot3x5 under
    /// ZoneRoot.
    /// </summary>
    void CreateVisibilityData(ObjectVisibilityData[,] grid, int x, int y)
    {
        if (grid == null || x < 0 || y < 0 || x >= grid.GetLength(0) || y >= grid.GetLength(1))
        {
            return;
        }

        if(grid[x,y] != null)
        {
            return;
        }

        ObjectVisibilityData dat = new ObjectVisibilityData();
        dat.list = new List<FaderObject>();
        dat.x = x;
        dat.y = y;

        GameObject pool = new GameObject();
        pool.isStatic = true;
        pool.name = ZonePoolName + x + "x" + y;
        pool.layer = LayerMask.NameToLayer(InactiveLayerName);
        dat.pool = pool;
        pool.transform.parent = this.zonePool.transform;
        pool.SetActive(false);



        GameObject root = new GameObject();
        root.isStatic = true;
        root.name = ZoneRootName + x + "x" + y;
        dat.root = root;
        root.transform.parent = this.zoneRoot.transform;

        grid[x, y] = dat;

    }

    /// <summary>
    /// Returns at once while a zone or minimap is being generated; the 100000 cap means every item
    /// in every cell is handled in one call.
    /// </summary>
    public void UpdateAllVisiblity()
    {
        if (UnityZoneGenService.GeneratingZone) { return; }
        if (UnityZoneGenService.GeneratingMinimap) { return; }

        for (int x = 0; x < Size; x++)
        {
            for (int y = 0; y < Size; y++)
            {
                UpdateVisibilityInner(x, y, 100000);
            }
        }
    }

    /// <summary>
    /// Once the one-second wait is over, each frame checks one cell. The index walks row by row:
    /// index 10 gives x 2 and y 1, and a full sweep takes 64 frames. Frames spent generating do not
    /// advance the index.
    /// </summary>
    IEnumerator UpdateVisibility()
    {
        yield return new WaitForSeconds(1.0f); // Give the map time to setup

        int updateIndex = 0;
        while(true)
        {
            yield return 1;
            if (UnityZoneGenService.GeneratingZone) { continue; }
            if (UnityZoneGenService.GeneratingMinimap) { continue; }

            int x = updateIndex % Size;
            int y = (updateIndex / Size) % Size;
            updateIndex++;
            UpdateVisibilityInner(x, y, MaxNumToShow);
   
        }
    }

    /// <summary>
    /// Compares each item in one cell with the player's position and counts every show and every
    /// hide toward maxUpdates.
    /// </summary>
    void UpdateVisibilityInner(int ux, int uy, int maxUpdates)
    {
        int numShown = 0;
        GameObject player = PlayerObject.Get();
        if(player == null || itemGrid == null) { return; }
        Vector3 playerXZ = player.transform.localPosition;
        if (ux < 0 || ux >= Size || uy < 0 || uy >= Size) { return; }
        if (itemGrid[ux, uy] == null) { return; }

        ObjectVisibilityData dat = itemGrid[ux, uy];
        if(dat.list == null) { dat.list = new List<FaderObject>(); }
        if (dat.pool == null || dat.root == null) { return; }

        FaderObject faderObject = null;
        float distance = MaxVisibilityDistance;
        Vector3 distVector = Vector3.zero;
        for(int i = 0; i < dat.list.Count; i++)
        {
            faderObject = dat.list[i];
            if(faderObject.go == null) { continue; }
            distVector = playerXZ - faderObject.go.transform.localPosition;
            // Full 3D distance, height included, so an object far above or below the player also
            // counts as distant.
            float dist = Mathf.Sqrt(distVector.x * distVector.x + distVector.y * distVector.y + distVector.z * distVector.z);
            if (faderObject.fader != null)
            {
                distance = MaxVisibilityDistance * Mathf.Max(0.25f, faderObject.fader.FadeDistMult) * VisibilityDistanceScale;
            }
            else
            {
                distance = MaxVisibilityDistance;
            }
            // Uses a band of 3 units on either side of the limit, so items near the boundary do
            // not flicker. With mult 2 and scale 1 the limit is 130: an item shows below 127,
            // starts hiding above 133 and is left as it is in between.
            if (dist < distance - 3)
            {
                if (!faderObject.go.activeSelf)
                {
                    SetObjectActive(dat, faderObject.go);
                    if(faderObject.fader != null) { faderObject.fader.SetTargetAlpha(1.0f); }
                    numShown++;
                }
            }
            else if(dist > distance + 3)
            {
                if (faderObject.go.activeSelf)
                {
                    // Out of distance, start inactivity process
                    if (faderObject.fader == null)
                    {
                        SetObjectActive(dat, faderObject.go);
                    }
                    else
                    {
                        // Only the target alpha is set here; the move into the pool happens
                        // through SetInactive.
                        faderObject.fader.SetTargetAlpha(0.0f);
                    }
                    numShown++;
                }
            }

            if(numShown >= maxUpdates) { break; }


        }

    }

    /// <summary>
    /// Finds the cell from the coordinates stored on the fader and moves its object into that
    /// cell's pool.
    /// </summary>
    public void SetInactive(ObjectFader fader)
    {
        if(fader == null || fader.gameObject == null) { return; }
        if(fader.x < 0 || fader.x >= Size || fader.y < 0 || fader.y >= Size) { return; }

        ObjectVisibilityData dat = itemGrid[fader.x, fader.y];
        if(dat == null || dat.pool == null) { return; }
        SetObjectInactive(dat, fader.gameObject);
    }

    /// <summary>
    /// Gives the object the pool's layer, which is InactiveLayer, then deactivates it and parents
    /// it under the pool.
    /// </summary>
    protected void SetObjectInactive(ObjectVisibilityData dat, GameObject go)
    {
        if(dat == null || dat.pool == null || go == null) { return; }
        GameObjectUtils.SetLayerRecursive(go, dat.pool.layer);
        go.SetActive(false);
        go.transform.parent = dat.pool.transform;
    }

    /// <summary>
    /// Gives the object the root's layer, reparents it, and activates it only after it sits under
    /// the root.
    /// </summary>
    protected void SetObjectActive(ObjectVisibilityData dat, GameObject go)
    {
        if(dat == null || dat.root == null || go == null) { return; }
        GameObjectUtils.SetLayerRecursive(go, dat.root.layer);
        go.transform.parent = dat.root.transform;
        go.SetActive(true);
    }

    /// <summary>
    /// Cells are kept, but their item lists are replaced and every child of each pool and root is
    /// destroyed.
    /// </summary>
    public void ClearZoneItems()
    {
        if(itemGrid == null) { return; }
        for (int x = 0; x < Size; x++)
        {
            for (int y = 0; y < Size; y++)
            {
                ObjectVisibilityData dat = itemGrid[x, y];
                if(dat == null) { continue; }
                dat.list = new List<FaderObject>();
                GameObjectUtils.DestroyAllChildren(dat.pool);
                GameObjectUtils.DestroyAllChildren(dat.root);
            }
        }
    }

    /// <summary>
    /// Registers an object by position and starts it fully transparent in the pool, or fully opaque
    /// under the root when startVisible is set.
    /// </summary>
    public void AddFadeItem(GameState gsIn, GameObject go, float fadeDistMult = 1, bool startVisible = false, bool canFade = true)
    {
        if(go == null || itemGrid == null) { return; }
        UnityGameState gs = gsIn as UnityGameState;
        if(gs == null) { return; }
        if(go.name != null && go.name.IndexOf("(Clone)") >= 0)
        {
            go.name = go.name.Replace("(Clone)", string.Empty);
        }
        go.isStatic = true;

        // A floor of 0.25 keeps the show distance at 16.25 units or more.
        fadeDistMult = Mathf.Max(0.25f, fadeDistMult);

        // A minimum width of 1 avoids division by zero when the zone size is unset.
        float xWidth = Math.Max(1, gs.zoneSize.x);
        float zWidth = Math.Max(1, gs.zoneSize.z);

        Vector3 pos = go.transform.localPosition;
        // Cell index is Size * position / zone width, clamped to 0..Size-1. With a width of 1000
        // and x at 260, 8*260/1000 = 2.08 gives cell 2; negative positions truncate toward zero
        // and clamp to 0.
        int ix = MathUtils.Clamp(0, (int)(Size * pos.x / xWidth), Size-1);
        int iz = MathUtils.Clamp(0, (int)(Size * pos.z / zWidth), Size-1);

        if (itemGrid[ix,iz] == null)
        {
            CreateVisibilityData(itemGrid, ix, iz);
        }

        ObjectVisibilityData dat = itemGrid[ix, iz];
        if (dat == null) { return; }
        if (dat.list == null) { dat.list = new List<FaderObject>(); }

        FaderObject faderObject = new FaderObject();
        faderObject.go = go;
        // Reuses an existing ObjectFader and adds one only when none is found, so each tracked
        // item has a fader.
        faderObject.fader = GameObjectUtils.GetComponentNamed<ObjectFader>(go, string.Empty);
        if(faderObject.fader == null)
        {
            faderObject.fader = go.AddComponent<ObjectFader>();
        }
        faderObject.fader.CanFade = canFade;
        // The stored cell is what SetInactive and RemoveItem use to find this entry again.
        faderObject.fader.x = ix;
        faderObject.fader.y = iz;
        dat.list.Add(faderObject);
        SetObjectActive(dat, faderObject.go);
        faderObject.fader.FadeDistMult = fadeDistMult;
        
        if (!startVisible)
        {
            faderObject.fader.SetObjectAlphas(0);
            SetObjectInactive(dat, faderObject.go);
        }
        else
        {
            faderObject.fader.SetObjectAlphas(1);
            SetObjectActive(dat, faderObject.go);
        }


    }

    /// <summary>
    /// Drops only the first list entry with this fader. The GameObject itself is not moved or
    /// destroyed.
    /// </summary>
    public void RemoveItem(ObjectFader fader)
    {
        if(fader == null || fader.gameObject == null) { return; }
        if(itemGrid == null) { return; }
        if(fader.x < 0 || fader.y < 0 || fader.x >= itemGrid.GetLength(0) || fader.y >= itemGrid.GetLength(1)) { return; }

        ObjectVisibilityData dat = itemGrid[fader.x, fader.y];
        if(dat == null || dat.list == null) { return; }
        for(int i = 0; i < dat.list.Count; i++)
        {
            if(dat.list[i].fader == fader)
            {
                dat.list.Remove(dat.list[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Unlike UpdateAllVisiblity, this runs even during zone or minimap generation and allows up to
    /// 1000 changes per cell.
    /// </summary>
    public void FullUpdate()
    {
        for (int x = 0; x < Size; x++)
        {
            for (int y = 0; y < Size; y++)
            {
                UpdateVisibilityInner(x, y, 1000);
            }
        }
    }


    /// <summary>
    /// Global scale on every faded item's show distance, read on each update.
    /// </summary>
    public static float VisibilityDistanceScale = 1.0f;
}
