/*
 * Streams static world objects (trees, bushes, rocks, fences and bridges) in and out around the
 * player, one terrain grid cell at a time. The constructor starts a coroutine that checks the
 * player's cell at intervals, queues nearby unloaded cells on ugs.zd.addWorldObjectsList and far
 * loaded cells on removeWorldObjectsList, then works through one queued entry at a time. Adding a
 * cell runs a coroutine that decodes the patch's worldObjects array into art loads, and their
 * callback, FinalPlaceObject, parents each prefab under a per-cell GameObject and derives its
 * scale and rotation from its coordinates. The addedObjects flag is shared state: removal clears
 * it, so add coroutines still running and downloads that finish late throw their objects away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Domain;
using Domain.Rpg;


public class WorldStaticObjectManager : IService
{
	public const int NumScaleSteps = 5;
	/// <summary>
	/// Names of the root GameObjects, created lazily the first time a cell is added or a grid
	/// parent is requested.
	/// </summary>
	public const string WorldRootName = "WorldRoot";
	public const string WorldPoolName = "WorldPool";
	/// <summary>
	/// A cell stays loaded while its distance from the player's cell is below this on both axes, so
	/// with 4 a 7x7 block of cells around the player is kept.
	/// </summary>
	public const int SkipSize = 4;

    /// <summary>
    /// Counts bridge loads requested across all patches; nothing here resets it.
    /// </summary>
    public int BridgeTimes;
    /// <summary>
    /// Counts removals that reach the destroy step; its value modulo 20 decides when caches are
    /// trimmed.
    /// </summary>
    private int removePatchTimes = 0;

    /// <summary>
    /// Incremented for every nonzero worldObjects entry, rocks, fences and bridges included, and
    /// never reset here.
    /// </summary>
    public int TotalNumTrees;

    /// <summary>
    /// With a null game state no visibility loop is started, so cells load only through direct
    /// AddPatchObjects calls.
    /// </summary>
    public WorldStaticObjectManager(UnityGameState ugsIn)
    {
        if (ugsIn != null)
        {
            ugsIn.StartCoroutine(UpdateVisibility(ugsIn));
        }
    }

    /// <summary>
    /// Adds (gx, gy) to addList unless it is already there, then removes one matching entry from
    /// otherList so a cell is never queued for both loading and unloading. A null addList returns
    /// before otherList is touched. The break after Remove is required because changing a list
    /// inside its foreach would throw.
    /// </summary>
    protected void AddCellToListIfNotThere(List<MyPoint> addList, List<MyPoint> otherList, int gx, int gy)
    {
        if (addList == null)
            return;

        bool found = false;
        foreach (MyPoint pt in addList)
        {
            if (pt.X == gx && pt.Y == gy)
            {
                found = true;
                break;
            }
        }

        if (!found)
        {
            addList.Add(new MyPoint() { X = gx, Y = gy });
        }

        if (otherList != null)
        {
            foreach (MyPoint pt in otherList)
            {
                if (pt.X == gx && pt.Y == gy)
                {
                    otherList.Remove(pt);
                    break;
                }
            }
        }
    }

	/// <summary>
	/// Runs forever as a coroutine. While active it runs one pass per frame, redoes the full grid
	/// scan every 31 passes and processes one queued cell on selected passes.
	/// </summary>
	private IEnumerator UpdateVisibility(UnityGameState ugs)
	{
		if (ugs == null)
			yield break;
		
		int XGrid = 1;
		int YGrid = 1;
		int ticksUntilCheck = 0;
		
		// The first check waits one second after construction.
		yield return new WaitForSeconds(1.0f);
		LoadGeneratedWorldZoneGen lgz = new LoadGeneratedWorldZoneGen();
		while (true)
		{
            // Sleeps a whole second per pass while world generation is off, no world is loaded, a
            // zone is being generated outside the initial object load, or a minimap is being
            // generated.
            bool skipping = !UnityZoneGenService.WorldGenTest || UnityZoneGenService.LoadedWorldId < 1
                              || (UnityZoneGenService.GeneratingZone && !UnityZoneGenService.LoadingInitialWorldObjects) 
                              || UnityZoneGenService.GeneratingMinimap;
			
            if (skipping)
            {
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
 				// Yielding a non-null value resumes next frame, so active passes run once per
 				// frame.
 				yield return 1;

                GameObject player = PlayerObject.Get();
                if (player == null)
				{
                    // Without a player the countdown is not decremented, so the scan runs on the
                    // first frame a player exists.
                    continue;
                }
                
				ticksUntilCheck--;
				if (ticksUntilCheck <= 0)
				{
					// Resets the countdown to 31, so the scan below repeats every 31 active
					// frames.
					ticksUntilCheck = 31;
					Vector3 playerPos = player.transform.localPosition;
					// Converts the player position to a cell index by truncation, for example x =
					// 400 gives 400 / 129 = 3.1, so XGrid = 3.
					XGrid = (int)(playerPos.x / 129f);
					YGrid = (int)(playerPos.z / 129f);

		            // The scan covers a fixed 128 by 128 range, so addedObjects must be at least
		            // that large in both dimensions.
		            for (int x = 0; x < 128; x++)
		            {
		                for (int y = 0; y < 128; y++)
					    {
						    int xDist = Math.Abs(x - XGrid);
						    int yDist = Math.Abs(y - YGrid);
						    // With the player in cell (3, 3), cells 0 to 6 on each axis count as
						    // near.
						    if (xDist < SkipSize && yDist < SkipSize)
						    {
							    if (ugs.zd == null || ugs.zd.addedObjects == null || ugs.zd.world == null)
								    continue;

							    // Only near cells not yet added and inside TerrainBlockCount are
							    // queued for loading.
							    if (!ugs.zd.addedObjects[x, y] && x < ugs.zd.world.TerrainBlockCount && y < ugs.zd.world.TerrainBlockCount)
							    {
								    if (ugs.zd.addWorldObjectsList == null)
                                        ugs.zd.addWorldObjectsList = new List<MyPoint>();

                                    AddCellToListIfNotThere(ugs.zd.addWorldObjectsList, ugs.zd.removeWorldObjectsList, x, y);
							    }
						    }
						    else
						    {
							    // Far cells are queued for unloading only when they are currently
							    // flagged as added.
							    if (ugs.zd != null && ugs.zd.addedObjects != null && ugs.zd.addedObjects[x, y])
							    {
								    if (ugs.zd.removeWorldObjectsList == null)
									    ugs.zd.removeWorldObjectsList = new List<MyPoint>();

								    AddCellToListIfNotThere(ugs.zd.removeWorldObjectsList, ugs.zd.addWorldObjectsList, x, y);
							    }
						    }
					    }
				    }
			    }

				// After a reset the countdown runs 31 down to 1, and only 30, 23, 16, 9 and 2 give
				// remainder 2, so five cells are processed per 31 frames. During the initial
				// object load one cell is processed every frame.
				if (ticksUntilCheck % 7 == 2 || UnityZoneGenService.LoadingInitialWorldObjects)
				{
					// Pending additions always go before pending removals.
					if (ugs.zd.addWorldObjectsList != null && ugs.zd.addWorldObjectsList.Count > 0)
					{
						MyPoint addCell = ugs.zd.addWorldObjectsList[0];
						ugs.zd.addWorldObjectsList.RemoveAt(0);
						AddPatchObjects(ugs, addCell.X, addCell.Y);
					}
					else if (ugs.zd.removeWorldObjectsList != null && ugs.zd.removeWorldObjectsList.Count > 0)
					{
						MyPoint removeCell = ugs.zd.removeWorldObjectsList[0];
						ugs.zd.removeWorldObjectsList.Remove(removeCell);

						int xDist = Math.Abs(removeCell.X - XGrid);
						int yDist = Math.Abs(removeCell.Y - YGrid);
						// Compares against the latest XGrid and YGrid, so a queued cell the player
						// has moved back toward is dropped from the queue without being unloaded.
						if (xDist >= SkipSize || yDist >= SkipSize)
						{
							RemovePatchObjects(ugs, removeCell.X, removeCell.Y);
						}
					}
				}
			}
		}
	}
	
    /// <summary>
    /// Starts the add as a separate coroutine and returns at once, so loading one cell is spread
    /// over several frames.
    /// </summary>
    public void AddPatchObjects(UnityGameState ugs, int gx, int gy)
	{
		if (ugs == null)
			return;
        ugs.StartCoroutine(InnerAddPatchObjects(ugs, gx, gy));
	}

    /// <summary>
    /// Unloads one cell. Clearing its flag first makes a running InnerAddPatchObjects stop at its
    /// next check and makes FinalPlaceObject destroy downloads for this cell that arrive later.
    /// </summary>
    public void RemovePatchObjects(UnityGameState ugs, int gx, int gy)
    {
        if (ugs == null || ugs.zd == null || ugs.zd.addedObjects == null)
            return;

        if (gx < 0 || gy < 0 || gx >= UnityZoneGenService.GridSize || gy >= UnityZoneGenService.GridSize)
            return;

        ugs.zd.addedObjects[gx, gy] = false;

        UnityZoneGenData uzd = ugs.zd as UnityZoneGenData;
        if (uzd == null || uzd.worldObjectGrid == null)
            return;

        GameObject patchRoot = uzd.worldObjectGrid[gx, gy];
        if (patchRoot == null)
            return;

        // Collect children so we can remove them.
        List<GameObject> children = new List<GameObject>();
        for (int i = 0; i < patchRoot.transform.childCount; i++)
        {
            Transform child = patchRoot.transform.GetChild(i);
            if (child != null && child.gameObject != null)
                children.Add(child.gameObject);
        }

        if (uzd.worldObjectCacheRoot == null)
            uzd.worldObjectCacheRoot = new GameObject { name = WorldPoolName };

        foreach (GameObject child in children)
        {

            // Just drop it; Unity will clean it up.
            UnityEngine.Object.Destroy(child);
        }

        // With this counter the 20th, 40th and later removals trim the art cache, and the 5th,
        // 25th and later ones start UnloadUnusedAssets, so each runs once per 20 removals, five
        // removals apart.
        removePatchTimes++;

 
        // Periodically let the art service trim its own cached textures/meshes.
        if (removePatchTimes % 20 == 0)
        {
            IArtService artService = ugs.fact.GetInstance<IArtService>();
            artService.IncrementalClearMemoryCache(ugs, 2);
        }
        else if (removePatchTimes % 20 == 5)
        {
            // And let Unity reclaim any GameObjects/meshes/textures that lost their
            // last strong reference above.
            ugs.StartCoroutine(UnloadUnusedAssetsAsync());
        }

    }

    /// <summary>
    /// Pending removals are ignored; only the add queue counts.
    /// </summary>
    public bool AddingObjects(GameState gs)
    {
        if (gs == null || gs.zd == null)
            return false;

        // If there's at least one cell queued to add, treat it as "adding".
        if (gs.zd.addWorldObjectsList != null && gs.zd.addWorldObjectsList.Count >= 1)
            return true;

        // Otherwise we're not currently in a bulk-add phase.
        return false;
    }


    /// <summary>
    /// Wraps the asynchronous unload so it can be started with StartCoroutine; yielding the
    /// operation waits until it completes.
    /// </summary>
    private IEnumerator UnloadUnusedAssetsAsync()
    {
        yield return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Pops the most recently pooled instance for artUrl and reactivates it, or returns null if no
    /// pool entry exists. The instance is removed from the list, so one object is never handed out
    /// twice.
    /// </summary>
    public GameObject GetWorldObjectFromCache(GameState gs, string artUrl)
    {
        if (gs == null || String.IsNullOrEmpty(artUrl))
            return null;

        UnityZoneGenData uzd = gs.zd as UnityZoneGenData;
        if (uzd == null || uzd.worldObjectCache == null)
            return null;

        if (!uzd.worldObjectCache.ContainsKey(artUrl))
            return null;

        List<GameObject> tc = uzd.worldObjectCache[artUrl];
        if (tc == null || tc.Count < 1)
            return null;

        GameObject obj = tc[tc.Count - 1];
        tc.RemoveAt(tc.Count - 1);

        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Decodes one patch into object loads. Each nonzero worldObjects entry is resolved to its zone
    /// and zone type, then turned into a DownloadObjectData according to its id range.
    /// </summary>
    private IEnumerator InnerAddPatchObjects(UnityGameState ugs, int gx, int gy)
    {
        // Leaves at once if the cell is out of range or already added, which stops duplicate queue
        // entries from loading a cell twice.
        if (ugs == null || ugs.zd == null || ugs.zd.addedObjects == null ||
            gx < 0 || gy < 0 || gx >= UnityZoneGenService.GridSize || gy >= UnityZoneGenService.GridSize ||
            ugs.zd.addedObjects[gx, gy])
            yield break;

        UnityZoneGenData uzd = ugs.zd as UnityZoneGenData;
        if (uzd == null)
            yield break;

        if (uzd.worldObjectCache == null)
            uzd.worldObjectCache = new Dictionary<string, List<GameObject>>();
        if (uzd.worldObjectCacheRoot == null)
            uzd.worldObjectCacheRoot = new GameObject { name = WorldPoolName };

        if (uzd.worldObjectRoot == null)
            uzd.worldObjectRoot = new GameObject { name = WorldRootName };

        if (uzd.worldObjectGrid == null)
            uzd.worldObjectGrid = new GameObject[UnityZoneGenService.GridSize, UnityZoneGenService.GridSize];

        // ugs.zd.terrainPatches must be allocated; a patch with no zone ids places nothing.
        TerrainPatchData patch = ugs.zd.terrainPatches[gx, gy];
        if (patch == null || patch.ZoneIdList == null || patch.ZoneIdList.Count < 1)
            yield break;

        // Resolves the patch's listed zones once; ids that do not resolve are skipped.
        List<Zone> currZones = new List<Zone>();
        Zone zoneIter;
        foreach (NameValue nv in patch.ZoneIdList)
        {
            zoneIter = ugs.zoneList.GetZone(nv.Id);
            if (zoneIter != null)
                currZones.Add(zoneIter);
        }

        // World origin of the cell, for example cell (2, 3) starts at (256, 384).
        int startX = gx * 128;
        int startY = gy * 128;

        IArtService ias = ugs.fact.GetInstance<IArtService>();
        List<ZoneType> zoneTypeCache = new List<ZoneType>();
        // The flag is set before any load is requested, so callbacks that finish while this
        // coroutine runs pass FinalPlaceObject's check and a second add for this cell exits early.
        ugs.zd.addedObjects[gx, gy] = true;

        // Per-call cache of rock, fence and bridge definitions, keyed by type name plus id.
        Dictionary<string, IIndexedGameItem> objectCache = new Dictionary<string, IIndexedGameItem>();
        int addTimes = 0;
        // The coroutine yields one frame after every 15 processed entries.
        const int MaxAddTimes = 15;

        int numTrees = 0;

        List<FullTreePrototype> fullProtos = new List<FullTreePrototype>();
        List<TreeInstance> treeInstances = new List<TreeInstance>();

        if (patch.worldObjects != null)
        {
            int currZoneId = -1;
            Zone currZone = null;
            ZoneType currZoneType = null;

            // Both loops run to GridSize inclusive, so worldObjects and zoneIds need GridSize + 1
            // entries per axis.
            for (int x = 0; x < UnityZoneGenService.GridSize + 1; x++)
            {
                for (int y = 0; y < UnityZoneGenService.GridSize + 1; y++)
                {
                    // No object
                    if (patch.worldObjects[x, y] < 1)
                        continue;

                    numTrees++;
                    TotalNumTrees++;
                    int wx = x + startX;
                    int wy = y + startY;
                    int zoneId = patch.zoneIds[x, y];
                    // Zone and zone type are looked up only when the zone id differs from the
                    // previous entry, so runs of one zone reuse them. A failed lookup sets
                    // currZoneId to -1 so the next entry tries again.
                    if (zoneId != currZoneId)
                    {
                        currZoneId = zoneId;

                        currZone = currZones.FirstOrDefault(xx => xx.Id == zoneId);
                        if (currZone == null)
                        {
                            currZone = ugs.zoneList.Data.FirstOrDefault(xx => xx.Id == currZoneId);
                            if (currZone == null)
                            {
                                currZoneId = -1;
                                currZoneType = null;
                                continue;
                            }

                            currZones.Add(currZone);
                        }

                        currZoneType = zoneTypeCache.FirstOrDefault(xx => xx.Id == currZone.ZoneTypeId);
                        if (currZoneType == null)
                        {
                            currZoneType = ugs.data.Get<ZoneType>(currZone.ZoneTypeId);
                            if (currZoneType == null)
                            {
                                currZoneId = -1;
                                currZone = null;
                                continue;
                            }
                            zoneTypeCache.Add(currZoneType);
                        }
                    }

                    if (currZone == null || currZoneType == null)
                        continue;

                    // Ids below 1000 are trees, 1000 to 1999 rocks, 2000 to 2999 fences and 3000
                    // to 3999 bridges; higher ids place nothing but still count toward the yield
                    // counter.
                    int objectId = patch.worldObjects[x, y];

                    /* Trees. */
                    if (objectId < 1000)
                    {
                        FullTreePrototype fullproto = null;
                        TreeType currTree = null;
                        string resourcetype = "treeprefabs";

                        currTree = ugs.data.Get<TreeType>(objectId);
                        if (currTree != null)
                        {

                            fullproto = new FullTreePrototype();
                            fullproto.treeType = currTree;
                            fullProtos.Add(fullproto);

                            // Tree names containing "bush" in any case load from the bush prefab
                            // folder.
                            if (currTree.Name != null && currTree.Name.ToLower().IndexOf("bush") >= 0)
                            {
                                resourcetype = "bushprefabs";
                            }

                            // The index picks a prefab variant, for example an ArtUrl of "Oak"
                            // with index 2 loads "Oak2Prefab.prefab".
                            int scaleStep = ugs.zd.GetIndexForTree(ugs, currZone, currTree);

                            string url = currTree.ArtUrl + scaleStep + "Prefab.prefab";

                            DownloadObjectData dod = new DownloadObjectData();
                            dod.gameItem = currTree;
                            dod.url = url;
                            dod.xGrid = gx;
                            dod.yGrid = gy;
                            dod.x = x;
                            dod.y = y;
                            dod.zone = currZone;
                            dod.zoneType = currZoneType;
                            dod.data = fullproto;

                            ias.Load(ugs, resourcetype, url, OnDownloadObject, dod);
                        }
                    }
                    /* Rocks. */
                    else if (objectId < 2000)
                    {
                        // The rock id is the remainder, so 1007 becomes rock type 7.
                        objectId = objectId % 1000;
                        string objectCacheKey = typeof(RockType).Name + objectId;
                        if (!objectCache.ContainsKey(objectCacheKey))
                        {
                            RockType rt = ugs.data.Get<RockType>(objectId);
                            if (rt == null)
                                continue;
                            objectCache[objectCacheKey] = rt;
                        }

                        RockType currRock = objectCache[objectCacheKey] as RockType;
                        if (currRock == null)
                            continue;

                        string url = currRock.ArtUrl;
                        DownloadObjectData dod = new DownloadObjectData();
                        dod.gameItem = currRock;
                        dod.url = url;
                        dod.xGrid = gx;
                        dod.yGrid = gy;
                        dod.x = x;
                        dod.y = y;
                        dod.zone = currZone;
                        dod.zoneType = currZoneType;

                        // Rocks reuse a pooled instance when one exists and are placed at once; a
                        // load is requested only on a miss.
                        GameObject go = GetWorldObjectFromCache(ugs, dod.url);
                        if (go != null)
                        {
                            this.FinalPlaceObject(ugs, go, dod);
                        }
                        else
                        {
                            ias.Load(ugs, "rockprefabs", url, OnDownloadObject, dod);
                        }
                    }

                    /* Fence.  These are stored as two shorts for the rotation.  Ultra-cheap. */
                    else if (objectId < 3000)
                    {
                        objectId = objectId % 1000;
                        float fenceLength = objectId;
                        int rot1 = 0;
                        int rot2 = 0;
                        // A fence uses two neighbouring entries: the second holds two rotation
                        // bytes, each decoded as 4 * byte - 360, so a low byte of 135 gives 180
                        // degrees. Incrementing y also makes the loop skip that data entry, and a
                        // fence on the last row is skipped.
                        if (y < UnityZoneGenService.GridSize)
                        {
                            y++;
                            int next = patch.worldObjects[x, y];
                            rot1 = 4 * ((next & 0xff)) - 360;
                            rot2 = 4 * ((next >> 8)) - 360;
                        }
                        else
                            continue;

                        // Every fence loads FenceType 1 whatever the entry's own id was.
                        objectId = 1;
                        string objectCacheKey = typeof(FenceType).Name + objectId;
                        if (!objectCache.ContainsKey(objectCacheKey))
                        {
                            FenceType ft = ugs.data.Get<FenceType>(objectId);
                            if (ft == null)
                                continue;
                            objectCache[objectCacheKey] = ft;
                        }

                        FenceType currFence = objectCache[objectCacheKey] as FenceType;
                        if (currFence == null)
                            continue;

                        string url = currFence.ArtUrl;
                        DownloadObjectData dod = new DownloadObjectData();
                        dod.gameItem = currFence;
                        dod.url = url;
                        dod.xGrid = gx;
                        dod.yGrid = gy;
                        dod.x = x;
                        dod.y = y;
                        dod.zone = currZone;
                        dod.zoneType = currZoneType;
                        // Stored as Euler angles (0, rot1, rot2) and applied in FinalPlaceObject.
                        dod.rotation = new MyPointF(0, rot1, rot2);

                        ias.Load(ugs, "clutterprefabs", dod.url, OnDownloadObject, dod);
                    }

                    /* Bridge.  Similar to fences */
                    else if (objectId < 4000)
                    {
                        // A bridge's second entry holds the Y rotation in its low 7 bits, times 4,
                        // and a height above water in the bits above them. For example 300 gives
                        // 44 * 4 = 176 degrees and WaterHeight + 2.
                        objectId = objectId % 1000;
                        float widthExt = objectId;
                        int rot1 = 0;
                        float height = 0;
                        if (y < UnityZoneGenService.GridSize)
                        {
                            y++;
                            int next = patch.worldObjects[x, y];
                            rot1 = 4 * ((next & 0x7f));
                            height = ((next >> 7) + ugs.zd.WaterHeight);
                        }
                        else
                            continue;

                        objectId = 1;
                        string objectCacheKey = typeof(BridgeType).Name + objectId;
                        if (!objectCache.ContainsKey(objectCacheKey))
                        {
                            BridgeType ft = ugs.data.Get<BridgeType>(objectId);
                            if (ft == null)
                                continue;
                            objectCache[objectCacheKey] = ft;
                        }

                        BridgeType currBridge = objectCache[objectCacheKey] as BridgeType;
                        if (currBridge == null)
                            continue;

                        string url = currBridge.ArtUrl;
                        DownloadObjectData dod = new DownloadObjectData();
                        dod.gameItem = currBridge;
                        dod.url = url;
                        dod.xGrid = gx;
                        dod.yGrid = gy;
                        dod.x = x;
                        dod.y = y;
                        dod.zOffset = height;
                        dod.zone = currZone;
                        dod.zoneType = currZoneType;

                        float worldHeight = ugs.zd.GetInterpolatedHeight(wy, wx);
                        dod.rotation = new MyPointF(0, rot1, 0);

                        ias.Load(ugs, "clutterprefabs", dod.url, OnDownloadObject, dod);
                        BridgeTimes++;
                    }

                    addTimes++;
                    if (addTimes >= MaxAddTimes)
                    {
                        addTimes = 0;
                        yield return 1;
                    }

                    // Checked after every entry, including after the yield, so a cell unloaded
                    // during loading stops queuing new work.
                    if (ugs == null || ugs.zd == null || ugs.zd.addedObjects == null || !ugs.zd.addedObjects[gx, gy])
                    {
                        yield break;
                    }
                }
            }

        }

        yield break;
    }

    /// <summary>
    /// Download callback for tree prototypes: stores the downloaded object as the prototype's
    /// prefab and parks it inactive under the pool root. The object is destroyed if the game state,
    /// request data or prototype is missing.
    /// </summary>
    private void OnDownloadTree(GameState gs, string url, object obj, object data)
    {
        GameObject go = obj as GameObject;
        if (go == null)
            return;

        UnityGameState ugs = gs as UnityGameState;
        if (ugs == null)
        {
            GameObject.Destroy(go);
            return;
        }
        DownloadObjectData dod = data as DownloadObjectData;
        if (dod == null)
        {
            GameObject.Destroy(go);
            return;
        }
        FullTreePrototype fullProto = dod.data as FullTreePrototype;
        if (fullProto == null || fullProto.proto == null || String.IsNullOrEmpty(fullProto.prefabName))
        {
            GameObject.Destroy(go);
            return;
        }
        fullProto.proto.prefab = go;


        // Set parent so this eventually gets cleaned up.
        UnityZoneGenData zoneData = gs.zd as UnityZoneGenData;
        if (zoneData != null)
        {
            GameObject worldObjectCacheRoot = zoneData.worldObjectCacheRoot;
            if (worldObjectCacheRoot != null)
            {
                go.transform.parent = worldObjectCacheRoot.transform;
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Callback passed to every Load call in InnerAddPatchObjects; it hands the instance to
    /// FinalPlaceObject.
    /// </summary>
    private void OnDownloadObject(GameState gs, string url, object obj, object data)
	{
		UnityGameState ugs = gs as UnityGameState;
		if (ugs == null)
			return;
		GameObject go = obj as GameObject;
		if (go == null)
			return;
		DownloadObjectData dod = data as DownloadObjectData;
		if (dod == null)
		{
			GameObject.Destroy(go);
		}
        FinalPlaceObject(gs, go, dod); 
    }


    /// <summary>
    /// Places one instance in its cell. It is reached from download callbacks and directly for
    /// pooled rocks, and destroys the object when the request is invalid or its cell is no longer
    /// added.
    /// </summary>
    public void FinalPlaceObject(GameState gs, GameObject go, DownloadObjectData dlo)
	{
		if (go == null)
			return;
		if (gs == null || dlo == null)
		{
			GameObject.Destroy(go);
			return;
		}

        ObjectFader ofAdd = go.GetComponent<ObjectFader>();
        if (ofAdd != null)
            GameObject.Destroy(ofAdd);

		go.name = go.name.Replace(".prefab", String.Empty);
		go.name = go.name.Replace("(Clone)", String.Empty);
		if (go.name.IndexOf("Fence") >= 0)
			go.name += "Test";
		
        UnityZoneGenData zoneData = gs.zd as UnityZoneGenData;
		if (gs == null || dlo == null || dlo.xGrid < 0 || dlo.yGrid < 0 || dlo.xGrid >= UnityZoneGenService.GridSize || dlo.yGrid >= UnityZoneGenService.GridSize)
		{
			GameObject.Destroy(go);
			return;
		}

		IList<Renderer> renderers = GameObjectUtils.GetComponents<Renderer>(go);
		if (renderers != null)
		{
			foreach (Renderer r in renderers)
			{
				// Just testing this out.
                r.lightProbeUsage = LightProbeUsage.Off;
                r.receiveShadows = true;
				r.shadowCastingMode = ShadowCastingMode.On;
			}
		}

		int gx = dlo.xGrid;
		int gy = dlo.yGrid;
		int wx = gx * 128 + dlo.x;
		int wy = gy * 128 + dlo.y;
		// Catches downloads that complete after their cell was unloaded.
		if (zoneData == null || zoneData.addedObjects == null || !zoneData.addedObjects[gx, gy])
		{
			GameObject.Destroy(go);
			return;
		}

		// Parenting to the cell object lets the local position use cell-relative coordinates,
		// while RemovePatchObjects destroys the cell's children together.
		GameObject baseWorldObject = GetWorldGrid(gs, gx, gy);
		go.transform.parent = baseWorldObject.transform;
        go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		// Height is sampled at the object's world coordinates (wx, wy).
		float height = zoneData.SampleHeight(wx, 1000, wy);
		go.transform.localPosition = new Vector3(dlo.x, height + dlo.zOffset, dlo.y);

		// A positive zOffset, which bridges get from their encoded height plus WaterHeight,
		// replaces the terrain height with an absolute local height.
		if (dlo.zOffset > 0)
		{
			go.transform.localPosition = new Vector3(dlo.x, dlo.zOffset, dlo.y);
		}

        if (dlo.gameItem != null)
		{
			// A deterministic seed from position, so a reloaded cell looks the same. For example x
			// = 10, y = 20, cell (1, 2) gives 970 + 4660 + 131 + 434 = 6195.
			long modNumber = dlo.x * 97 + dlo.y * 233 + dlo.xGrid * 131 + dlo.yGrid * 217;
			
			TreeType tt = dlo.gameItem as TreeType;
			RockType rt = dlo.gameItem as RockType;
			FenceType ft = dlo.gameItem as FenceType;
			BridgeType bt = dlo.gameItem as BridgeType;

			if (tt != null)
			{
                float min = tt.MinScale;
				float max = tt.MaxScale;
				// This match is case sensitive, unlike the "bush" folder check in
				// InnerAddPatchObjects.
				if (tt.Name.IndexOf("Bush") >= 0)
				{
					max *= 1.5f;
				}
				else
				{
					max *= 2;
					go.transform.localPosition += new Vector3(0, -1, 0);
				}
				// modNumber % 6 picks one of six steps from min to max. With 6195, remainder 3,
				// MinScale 1 and MaxScale 2 doubled to 4, s = 1 + 3 * 3 / 5 = 2.8.
				float s = min + (max - min) * (modNumber % 6) / 5;
				
				go.transform.localScale = Vector3.one * s;

                if (dlo.rotation == null)
                {
                    // Yaw from the seed, for example 6195 % 360 = 75 degrees.
                    go.transform.Rotate(0, (modNumber % 360), 0);
                }
                else
                {
                    go.transform.Rotate(dlo.rotation.X, dlo.rotation.Y, dlo.rotation.Z);
                }
			}
			else if (rt != null)
			{
				float minScale = 1.0f;
				float maxScale = 2.0f;
				// Six of the fifteen remainders make a rock "big". Each axis scale lies between 1
				// and 2 in steps of 1/50. For 6195 the remainder is 0, so the rock is big: scaleX
				// 1.7 becomes 4.7, scaleZ 1.1 becomes 3.3, and only yaw remains.
				bool big = modNumber % 15 < 6;
				float mult = big ? 3.0f : 1.0f;
				float scaleX = minScale + (maxScale - minScale) * (modNumber * 13 % 50) / 50;
				float scaleY = minScale + (maxScale - minScale) * (modNumber * 29 % 50) / 50;
				float scaleZ = minScale + (maxScale - minScale) * (modNumber * 59 % 50) / 50;
				
				float rotX = (modNumber * 143 % 360);
				float rotY = (modNumber * 1427 % 360);
				float rotZ = (modNumber * 23423 % 360);
				
				if (big)
				{
					rotX = 0;
					rotZ = 0;
					scaleX += (minScale * mult);
					scaleZ *= (minScale * mult);
				}
				
				go.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
				go.transform.Rotate(rotX, rotY, rotZ);
			}
            else if (ft != null && dlo.rotation != null)
            {
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                go.transform.Rotate(dlo.rotation.X, dlo.rotation.Y, dlo.rotation.Z);
            }
            else if (bt != null && dlo.rotation != null)
            {
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                go.transform.Rotate(dlo.rotation.X, dlo.rotation.Y, dlo.rotation.Z);
            }
			else
			{
				go.transform.localScale = Vector3.one;
			}
		}
		// The name becomes the art url, which is the pool key used by GetWorldObjectFromCache, so
		// the "Rock" check below tests the url.
		go.name = dlo.url;
       
        go.transform.localScale = go.transform.localScale * 1f;
        if(go.name.Contains("Rock"))
        {
            GameObjectUtils.ReplaceShaderFromResource(go,"BaseRockMaterial");
        }
	}


	/// <summary>
	/// Returns the parent object for a cell, creating it under the world root at (gx * 128, 0, gy *
	/// 128) on first use, so cell (2, 3) sits at (256, 0, 384). It returns null for a missing zone
	/// data object or an out-of-range cell.
	/// </summary>
	public GameObject GetWorldGrid(GameState gs, int gx, int gy)
	{
		if (gs == null)
			return null;
		UnityZoneGenData uzd = gs.zd as UnityZoneGenData;
		if (uzd == null)
			return null;
		if (uzd.worldObjectRoot == null)
			uzd.worldObjectRoot = new GameObject { name = WorldRootName };
		
		if (uzd.worldObjectGrid == null)
			uzd.worldObjectGrid = new GameObject[UnityZoneGenService.GridSize, UnityZoneGenService.GridSize];
		if (gx < 0 || gy < 0 || gx >= UnityZoneGenService.GridSize || gy >= UnityZoneGenService.GridSize)
			return null;
		
		// If we want to do something for each cell.
		if (uzd.worldObjectGrid[gx, gy] == null)
		{
			uzd.worldObjectGrid[gx, gy] = new GameObject { name = "WorldGrid" + gx + "_" + gy };
			uzd.worldObjectGrid[gx, gy].transform.parent = uzd.worldObjectRoot.transform;
			uzd.worldObjectGrid[gx, gy].transform.localPosition = new Vector3(gx * 128, 0, gy * 128);
		}
		return uzd.worldObjectGrid[gx, gy];
	}
}
