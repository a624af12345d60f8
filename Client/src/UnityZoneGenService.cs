/*
 * Builds a game zone in the Unity scene by running an ordered list of zone generator stages inside
 * a coroutine, giving up frames between stages while a loading screen shows progress. Static flags
 * on the class are the shared state that tells other code a generation is in progress;
 * InstantiateZone starts the coroutine, and either normal completion or ShowGenError clears them.
 * The overrides below place loaded static objects, create exit and location triggers and water,
 * and push height and splat arrays into the grid of Unity terrain patches. Splat data is cut into
 * 129-by-129 windows per patch, mapped into per-zone channel groups, blurred, and applied over
 * several frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Domain.Rpg;
using Services.Rpg;
using UnityEngine;
using UnityStandardAssets.Water;
using Domain;
using Services;

/// <summary>
/// Unity-side implementation of ZoneGenService. All flags are static, so every instance sees the
/// same values, and a generation that is already running blocks any new one from starting.
/// </summary>
public class UnityZoneGenService : ZoneGenService
{
	/// <summary>
	/// Switches the class into world mode: a different stage list, a fixed wall hill width, doubled
	/// water scale, a kept water height, and four splat channels read per cell.
	/// </summary>
	public static bool WorldGenTest = false;
	/// <summary>
	/// Used only in world mode: 0 generates and saves a new world; a positive value runs the short
	/// loading list and then waits for terrain patches and static objects to stream in.
	/// </summary>
	public static int LoadedWorldId = 0;

	/// <summary>
	/// Seconds between polls of the terrain patch manager and the static object manager once the
	/// stages are done.
	/// </summary>
	public const float GenDelay = 0.1f;

	/// <summary>
	/// Set once the stage list is about to be built, and cleared at the end of the coroutine or by
	/// ShowGenError. Generating reports it, and InnerGenerateZone exits at once while it is true.
	/// </summary>
	public static bool GeneratingZone = false;
	/// <summary>
	/// This class only ever clears this flag, both on completion and on error.
	/// </summary>
	public static bool MovingToZone = false;

	public static bool GeneratingMinimap = false;
	/// <summary>
	/// True only while the coroutine is waiting for the world object manager (objects) or the
	/// terrain patch manager (terrain) after the stages have run.
	/// </summary>
	public static bool LoadingInitialWorldObjects = false;
	public static bool LoadingInitialTerrain = false;

	public const float ObjectScale = 1.0f;

	/// <summary>
	/// Reports the shared static flag, so the answer is the same whichever GameState is passed.
	/// </summary>
	public override bool Generating(GameState gs) 
	{
		return GeneratingZone;
	}

	/// <summary>
	/// In world mode the width is fixed at 54 instead of the base class value.
	/// </summary>
	public override int GetWallHillWidth(GameState gs)
	{
		if (WorldGenTest)
		{
			return 54;
		}

		return base.GetWallHillWidth(gs);
	}

	/// <summary>
	/// Returns as soon as the coroutine is started, so the zone is not ready when this method
	/// returns. A null gs is ignored silently. A non-Unity state is reported through ShowGenError,
	/// because only UnityGameState can host the coroutine. charid is not used here.
	/// </summary>
	public override void InstantiateZone (GameState gs, int worldId, int zoneId, string charid)
	{
		if (gs == null)
		{
			return;
		}

		gs.Message("Loading Zone");

		UnityGameState ugs = gs as UnityGameState;
		if (ugs == null)
		{
			ShowGenError(gs, "No game state");
			return;
		}

        MyRandom r = new MyRandom();

        // Stops all audio, then plays a numbered music track chosen by r.Next(1, 4).
        IAudioService audio = gs.fact.GetInstance<IAudioService>() as IAudioService;
        audio.StopAllAudio(gs);
        int num = r.Next(1, 4);
        string mname = "Music" + num;
        audio.PlaySound(gs, mname, 1, 1.0f);

		ugs.StartCoroutine(InnerGenerateZone(gs, worldId, zoneId));
    }

    /// <summary>
    /// Hook called once the default stage list is built, in every mode. A subclass can insert,
    /// remove or reorder entries, and the list is then run exactly as it is left.
    /// </summary>
    public virtual void AdjustGenlist(GameState gs, IList<IZoneGenerator> list)
    {
        // nothing here
    }

    /// <summary>
    /// Coroutine that drives one whole zone load: it sets up the loading screen, replaces gs.zd,
    /// builds the stage list, then runs each stage's Generate with frame yields between stages. In
    /// world load mode it then waits for streaming, and finally logs timings, frees unused assets,
    /// clears the flags and removes the loading screen.
    /// </summary>
    protected IEnumerator InnerGenerateZone(GameState gs, int worldId, int zoneId)
	{

		if (gs == null || gs.fact == null || gs.settings == null)
		{
			yield break;
		}

		// Guards against re-entry. A second call made while a zone is generating ends here before
		// it touches gs.zd or the screens.
		if (GeneratingZone)
		{
			yield break;
		}

        UnityZoneService uzs = gs.fact.GetInstance<IZoneService>() as UnityZoneService;
        if (uzs != null)
        {
            uzs.SetZoneTitle(gs, "Loading Zone");
        }

		IScreenService screen = gs.fact.GetInstance<IScreenService>() as IScreenService;
        // Forces the loading screen on until all stages and streaming waits are finished; the flag
        // is cleared near the end of the coroutine.
        UnityScreenService.ForceShowLoadingScreen = true;

        screen.ShowScreen(gs, "Loading", true);
        screen.SetChildActive(gs, "HUD", "TwoDBG", false);

        // The previous zone data gets its ResetData call before the reference is replaced with a
        // fresh UnityZoneGenData.
        UnityZoneGenData before = gs.zd as UnityZoneGenData;
        if (before != null)
            before.ResetData(gs);

        gs.zd = new UnityZoneGenData(); // clear out and make new

		gs.zd.worldId = worldId;
		gs.zd.zoneId = zoneId;

        // Set only after the early checks and the screen setup, so any exit above leaves the flag
        // false.
        GeneratingZone = true;

		List<IZoneGenerator> genlist = new List<IZoneGenerator>();

        float oldDist = MonsterService.MonsterVisibilityDistance;
        MonsterService ms = gs.fact.GetInstance<MonsterService>() as MonsterService;
        // Visibility distances are recomputed before any stage runs.
        ms.SetVisibilityDistances(gs);
        float newDist = MonsterService.MonsterVisibilityDistance;

        // Normal zone path. Stages run in exactly this order, so each stage sees whatever the
        // earlier stages left in gs.zd. SetupRoadDistancesZoneGen appears twice, once before and
        // once after the ramp step.
        if (!WorldGenTest)
		{
			genlist.Add(new ClearDataZoneGen());
			genlist.Add(new SetupDataZoneGen());

            genlist.Add(new InitialAssetLoadZoneGen());

            genlist.Add(new ClearMinimapZoneGen());

			genlist.Add(new ResetSplatmapsZoneGen());
			genlist.Add(new SetSplatmapPrototypesZoneGen());

			genlist.Add(new SetBaseTerrainHeightsZoneGen());
			genlist.Add(new SetZoneTiltZoneGen());
			genlist.Add(new AddRoadsZoneGen());
			genlist.Add(new SetupRoadDistancesZoneGen());
			genlist.Add(new AddCrevicesZoneGen());
			genlist.Add(new AddTerrainDetailHeightsZoneGen());
			genlist.Add(new RaiseOuterEdgeZoneGen());
			genlist.Add(new AddWallHillsZoneGen());
			genlist.Add(new AddRoadDipsZoneGen());
			genlist.Add(new AddErosionZoneGen());
			// Ramps are skipped on mobile; every other stage in this branch runs on all platforms.
			if (!gs.IsMobile())
			{
				genlist.Add(new AddRampsZoneGen());
			}
			genlist.Add(new SetupRoadDistancesZoneGen());

			genlist.Add(new AddLowerAreasZoneGen());
			genlist.Add(new RaiseUnderwaterTerrainZoneGen());
			genlist.Add(new AddLocationPatchesZoneGen());
			genlist.Add(new AddStreamZoneGen());
			genlist.Add(new AddPoolsZoneGen());
			genlist.Add(new SmoothRoadEdgesBigZoneGen());
			genlist.Add(new AddBridgesZoneGen());
			genlist.Add(new SmoothRoadEdgesZoneGen());
			genlist.Add(new SmoothFinalZoneGen());
			genlist.Add(new RemoveSteepRoadSplatsZoneGen());
			genlist.Add(new SetFinalTerrainHeightsZoneGen());

			// Add static objects here
			genlist.Add(new AddPlantsZoneGen());
			genlist.Add(new AddTreesZoneGen());
			genlist.Add(new AddExitTriggersZoneGen());
			genlist.Add(new AddSteepnessSplatsZoneGen());
			genlist.Add(new AddSteepnessStreaksZoneGen());
			genlist.Add(new RandomizeBaseSplatsZoneGen());
            genlist.Add(new AddWallSplatsZoneGen());
            genlist.Add(new AddRandomDirtToBaseSplatsZoneGen());
            genlist.Add(new AddRocksZoneGen());
			genlist.Add(new AddFencesZoneGen());
			genlist.Add(new AddExtraScenesZoneGen());
			genlist.Add(new AddBlueBelowWaterZoneGen());
			genlist.Add(new AddRoadDirtBordersZoneGen());
			genlist.Add(new DirtyRoadsZoneGen());
			genlist.Add(new OverrideBaseSplatsZoneGen());
			genlist.Add(new ShiftFinalSplatmapsZoneGen());
			genlist.Add(new SetFinalSplatmapsZoneGen());
			genlist.Add(new SetFinalTerrainDataZoneGen());
			genlist.Add(new SetFinalRenderSettingsZoneGen());
			genlist.Add(new CreateMinimapZoneGen());
			genlist.Add(new SetupLightingZoneGen());
            genlist.Add(new AddSandBelowWaterZoneGen());
            genlist.Add(new AfterGenerateZoneGen());

            AdjustGenlist(gs, genlist);
        }
        else
        {
            // world gen test
            if (LoadedWorldId == 0)
            {
                genlist.Add(new ClearDataZoneGen());
                genlist.Add(new SetupDataZoneGen());
                genlist.Add(new ClearMinimapZoneGen());
                genlist.Add(new ResetSplatmapsZoneGen());
                genlist.Add(new SetSplatmapPrototypesZoneGen());
                genlist.Add(new WorldSetBaseTerrainHeightsZoneGen());
                genlist.Add(new WorldAddCentersAndEdgesZoneGen());
                genlist.Add(new WorldConnectZoneCentersZoneGen());
                genlist.Add(new WorldAddEdgeMountainsZoneGen());
                genlist.Add(new WorldAddZoneLocationsZoneGen());
                genlist.Add(new WorldAddCrevicesZoneGen());
                genlist.Add(new WorldAddTerrainDetailHeightsZoneGen());
                genlist.Add(new WorldAddRoadDipsZoneGen());
                genlist.Add(new SetupRoadDistancesZoneGen());
                genlist.Add(new SmoothRoadEdgesBigZoneGen());
                genlist.Add(new WorldAddLocationPatchesZoneGen());
                genlist.Add(new SetupTerrainPatchesZoneGen());
                genlist.Add(new AddBridgesZoneGen());

                genlist.Add(new SmoothRoadEdgesZoneGen());
                genlist.Add(new SmoothFinalZoneGen());
                genlist.Add(new SetFinalTerrainHeightsZoneGen());
                genlist.Add(new WorldAddPlantsZoneGen());
                genlist.Add(new WorldAddRocksZoneGen());
                genlist.Add(new WorldAddTreesZoneGen());
                genlist.Add(new WorldAddFencesZoneGen());
                genlist.Add(new WorldAddDirtBordersZoneGen());
                genlist.Add(new DirtyRoadsZoneGen());
                
                genlist.Add(new WorldAddSteepnessSplatsZoneGen());
                genlist.Add(new WorldAddWallSplatsZoneGen());
                genlist.Add(new WorldAddRandomDirtZoneGen());
                genlist.Add(new SetTerrainPatchSplatmapsZoneGen());
                
                genlist.Add(new SetWaterSplatmapsZoneGen());
                genlist.Add(new SetFinalSplatmapsZoneGen());
                genlist.Add(new CreateMinimapZoneGen());
                genlist.Add(new SetupLightingZoneGen());
                genlist.Add(new AfterGenerateZoneGen());
                genlist.Add(new SaveGeneratedWorldZoneGen());
                genlist.Add(new AddPlayerToWorldZoneGen());
            }
            else
            {
                genlist.Add(new ClearDataZoneGen());
                genlist.Add(new SetupDataZoneGen());
                genlist.Add(new AddPoolsZoneGen());
                genlist.Add(new WorldInitialAssetLoadZoneGen());
                genlist.Add(new ClearMinimapZoneGen());
                genlist.Add(new LoadMinimapZoneGen());
                genlist.Add(new SetFinalRenderSettingsZoneGen());
                genlist.Add(new SetupLightingZoneGen());
                genlist.Add(new AfterGenerateZoneGen());
                genlist.Add(new AddPlayerToWorldZoneGen());
            }

            AdjustGenlist(gs, genlist);

        }


        StringBuilder sb = new StringBuilder();

        DateTime totalStartTime = DateTime.UtcNow;
		// Each iteration first updates the title and the progress bar, then yields twice so the
		// loading screen can redraw before the stage's synchronous Generate call takes up the
		// frame.
		for (int i = 0; i < genlist.Count; i++)
		{
            if (uzs != null)
            {
                uzs.SetZoneTitle(gs, "Loading Zone (" + (i + 1) + "/" + genlist.Count + ")");

                GameObject loadingscreen = screen.GetScreen(gs, "Loading") as GameObject;
                if (loadingscreen != null)
                {
                    LoadingScreenHandler lsh = loadingscreen.GetComponentInChildren<LoadingScreenHandler>();
                    if (lsh != null)
                    {
                        // Dividing by Count + 1 keeps the bar short of full during the stages. For
                        // example, with 40 stages the first shows 1/41 ≈ 0.024 and the last shows
                        // 40/41 ≈ 0.976.
                        float applen = genlist.Count + 1;

                        float perc = (1.0f * (i + 1)) / applen;
                        lsh.barPercent = perc;
                    }
                }
            }

			yield return 1;
            System.DateTime startTime = DateTime.UtcNow;
            Debug.Log("StageStart: " + i + ": " + genlist[i].GetType().Name + " Time: " + DateTime.UtcNow);
			yield return 1;
            // A stage that throws is reported through ShowGenError, which clears the flags, and
            // the coroutine stops; no later stage and none of the cleanup below runs.
            try
            {
                genlist[i].Generate(gs);
                Debug.Log("StageEnd: " + i + ": " + genlist[i].GetType().Name + " Time: " + DateTime.UtcNow);
            }
            catch (Exception e)
            {
                ShowGenError(gs, e.Message + "\n-----------\n" + e.StackTrace);
                yield break;
            }
            // Per-stage durations are collected in sb and written to the log once, after all
            // stages and waits.
            DateTime endTime = DateTime.UtcNow;
            sb.Append("Stage: " + i + ": ");
            sb.Append(genlist[i].GetType().Name);
            sb.Append(" -- ");
            sb.Append((endTime - startTime).TotalSeconds);
            sb.Append('\n');
        }
        sb.Append("Final setup world Start: " + DateTime.UtcNow + "\n");

        // Loading an existing world: terrain chunks and static objects are streamed in by their
        // managers, so the coroutine waits for each in turn before it removes the loading screen.
        if (WorldGenTest && UnityZoneGenService.LoadedWorldId > 0)
        {
            // load the initial terrain chunks around the player
            // terrain patch manager
            bool everLoadedZone = false;
            WorldTerrainPatchManager tpm = gs.fact.GetInstance<WorldTerrainPatchManager>();
            if (tpm != null)
            {
                UnityZoneGenService.LoadingInitialTerrain = true;
                // Gives the patch manager half a second to start, then polls AddingZones every
                // GenDelay seconds until it reports that it is no longer adding.
                yield return new WaitForSeconds(.5f);
                while (true)
                {
                    if (!tpm.AddingZones(gs))
                        break;

                    yield return new WaitForSeconds(GenDelay);
                 }
                 UnityZoneGenService.LoadingInitialTerrain = false;
            }


            // now continue with static objects
            bool everLoadedObjects = false;
            WorldStaticObjectManager omg = gs.fact.GetInstance<WorldStaticObjectManager>();
            if (omg != null)
            {
                UnityZoneGenService.LoadingInitialWorldObjects = true;
                // loop until it starts adding something (just to give it time to start)
                while (true)
                {
                    if(!omg.AddingObjects(gs))
                        yield return 1;
                    else
                        break;
                }
                yield return new WaitForSeconds(1);
                while (true)
                {
                    if (!omg.AddingObjects(gs))
                        break;
                    
                    yield return new WaitForSeconds(GenDelay);
                }
                UnityZoneGenService.LoadingInitialWorldObjects = false;
            }
        }
        
        sb.Append("After add terrain: " + DateTime.UtcNow + "\n");

        sb.Append("------------------\n");
        sb.Append((DateTime.UtcNow - totalStartTime).TotalSeconds);

        Debug.Log(sb.ToString());

        // Cleared before the cleanup below, so a failure there does not keep the loading screen
        // forced on.
        UnityScreenService.ForceShowLoadingScreen = false;

        // Frees assets and memory left over from generation. An exception here is only reported,
        // and the flag reset and screen removal below still run.
        try
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
        catch (Exception e)
        {
            ShowGenError(gs, e.Message + " END GC\n" + e.StackTrace);
        }

        GeneratingZone = false;
        MovingToZone = false;
        RpgMouseInputs.LockCameraPosition = false;
        
        IScreenService ss = gs.fact.GetInstance<IScreenService>() as IScreenService;
        ss.RemoveScreen(gs, "Loading", false);
		
    }


    /// <summary>
    /// Adds to the base error handling by clearing both static flags, so a failed generation does
    /// not block the next InstantiateZone.
    /// </summary>
    public override void ShowGenError(GameState gs, string msg)
    {
        base.ShowGenError(gs, msg);
        GeneratingZone = false;
        MovingToZone = false;
    }

    /// <summary>
    /// Only starts the load through the art service, passing the stub as callback data; positioning
    /// and registration happen in FinishAddStaticWorldObject once the art service hands back the
    /// object.
    /// </summary>
    public override void AddStaticWorldObject(GameState gs, StaticWorldObjectStub stub)
	{
		if (gs == null || gs.fact == null || stub == null)
		{
			return;
		}

		IArtService art = gs.fact.GetInstance<IArtService>() as IArtService;
		art.Load(gs, stub.AssetCategoryName, stub.PrefabName, FinishAddStaticWorldObject,
					stub);

	}


    /// <summary>
    /// Art service callback: dl is the loaded object and data is the stub passed to Load. It does
    /// nothing when the stub has no position or name, or when the loaded object is not a
    /// GameObject.
    /// </summary>
    private void FinishAddStaticWorldObject(GameState gs, string url, object dl, object data = null)
    {
        if (gs == null || gs.fact == null)
        {
            return;
        }

        StaticWorldObjectStub stub = data as StaticWorldObjectStub;
        if (stub == null || stub.Position == null || string.IsNullOrEmpty(stub.ObjectName))
            return;

        GameObject go = dl as GameObject;
        if (go == null)
        {
            return;
        }

        go.transform.localPosition = new Vector3(stub.Position.X, stub.Position.Y, stub.Position.Z);

        if (stub.Rotation != null)
        {
            go.transform.localEulerAngles = new Vector3(stub.Rotation.X, stub.Rotation.Y, stub.Rotation.Z);
        }

        // Scale is applied only when all three components are positive. A zero or negative
        // component keeps the prefab's own scale.
        if (stub.Scale != null && stub.Scale.X > 0 && stub.Scale.Y > 0 && stub.Scale.Z > 0)
        {
            go.transform.localScale = new Vector3(stub.Scale.X, stub.Scale.Y, stub.Scale.Z);
        }

		if (stub.ExtraData != null)
		{
			TreeType tt = stub.ExtraData as TreeType;
		}

        go.name = stub.ObjectName;

        // Culling multipliers below 0.1 are raised to 0.1 and written back into the stub; for
        // example 0 or 0.05 both become 0.1.
        if (stub.CullingDistanceMult < .1f)
            stub.CullingDistanceMult = .1f;

        ObjectVisibilityService ovs = gs.fact.GetInstance<ObjectVisibilityService>() as ObjectVisibilityService;
        ovs.AddFadeItem(gs, go, stub.CullingDistanceMult, stub.StartActive, stub.CanFade);

        // The stub's handler runs last, once the object is positioned, named and registered for
        // fading.
        if (stub.OnPlacedHandler != null)
        {
            stub.OnPlacedHandler(gs, stub, go);
        }

    }

    /// <summary>
    /// Acts only on placements that are GameObjects and does nothing for any other object type.
    /// </summary>
    public override void ReplaceShader(GameState gs, StaticWorldObjectStub stub, object placedObj, string shaderName)
    {
        GameObject go = placedObj as GameObject;
        if (go == null)
            return;

        GameObjectUtils.ReplaceShaderFromResource(go, "BaseRockMaterial");
    }

    public override void AddExitTrigger(GameState gs, ZoneExit exit)
	{
		if (gs == null || gs.zd == null || exit == null || string.IsNullOrEmpty(exit.ExitWall))
			return;

		float height = 30.0f;
		float width = 5.0f;
		float depth = 5.0f;
		float smallD = 0.002f;
		// The trigger's position is clamped just inside the zone so it never lands exactly on the
		// border, and the height is sampled there (on the north and east walls themselves it would
		// fall off the height grid).
		float pct = MathUtils.Clamp(smallD, exit.XPct, (1.0f - smallD));
		float pct2 = MathUtils.Clamp(smallD, exit.YPct, (1.0f - smallD));
		float xpos = gs.zd.size.X * pct;
        float zpos = gs.zd.size.Z * pct2;

        // The height is sampled at the clamped point. Because depth is still 5 here, the box
        // centre sits 2.5 units below the ground. For example, XPct 1.0 on a zone 1000 wide clamps
        // to 0.998, so xpos is 998.
        float ypos = gs.zd.GetInterpolatedHeight(xpos, zpos) - (depth / 2);

        string exitwall = exit.ExitWall;
        float howwide = height;

		// East and west exits get a box 5 wide (x) by 30 deep (z); all other walls get 30 wide by
		// 5 deep. Height is 30 in both cases, so the long side always runs along the wall.
		if (exitwall == "e" || exitwall == "w")
		{
			depth = howwide;
		}
		else 
		{
			width = howwide;
		}
        // The trigger is named after the wall letter plus the zone data's exit suffix.
        GameObject ntrigger = TriggerUtils.CreateBoxTrigger(gs,
                        new Vector3(xpos, ypos, zpos),
                        new Vector3(width, height, depth), exitwall + gs.zd.ExitTriggerSuffix);

		if (ntrigger != null)
		{
            ntrigger.AddComponent<ZoneExitTrigger>();
		}

        ObjectVisibilityService ovs = gs.fact.GetInstance<ObjectVisibilityService>() as ObjectVisibilityService;
        ovs.AddFadeItem(gs, ntrigger, 1.0f, false, true);
    }


	/// <summary>
	/// Creates a sphere trigger for a location. The transform scale sets the size, because it
	/// multiplies the collider's default radius, and the LocationTrigger component carries the
	/// Location it reports.
	/// </summary>
	public override void AddLocationTrigger(GameState gs, MyPointF pos, MyPointF size, Location loc)
	{
		if (gs == null || pos == null || size == null || loc == null)
		{
			return;
		}

		GameObject loctrigger = new GameObject();
		loctrigger.name = "LocationTrigger" + loc.Id;

		SphereCollider sb = loctrigger.AddComponent<SphereCollider>() as SphereCollider;
		sb.isTrigger = true;

		loctrigger.transform.localPosition = new Vector3(pos.X, pos.Y, pos.Z);
		loctrigger.transform.localScale = new Vector3(size.X, size.Y, size.Z);

        if (gs != null && gs.fact != null)
        {
            ObjectVisibilityService ovs = gs.fact.GetInstance<ObjectVisibilityService>() as ObjectVisibilityService;
            ovs.AddFadeItem(gs, loctrigger, 1.0f, false, true);
        }
        LocationTrigger ltc = loctrigger.AddComponent<LocationTrigger>();
		ltc.loc = loc;
    }

    /// <summary>
    /// Creates or replaces the single BaseWater object and the UnderwaterBase plane under a shared
    /// WaterRoot object, then positions and scales them from the zone size and the lowest road
    /// height.
    /// </summary>
    public override void AddPool(GameState gs, float cx, float cz, float rad)
    {
        if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.zoneType == null)
        {
            return;
        }

        GameObject parentWaterObj = GameObjectUtils.FindSingleton("WaterRoot");
        if (parentWaterObj == null)
        {
            parentWaterObj = new GameObject();
            parentWaterObj.name = "WaterRoot";
            parentWaterObj.layer = LayerMask.NameToLayer("Water");
        }

        cx = 0.5f;
        cz = 0.5f;
        rad = 1.0f;

        // The lowest road height is read here and later sets the water level in zone mode.
        float minHeight2 = gs.zd.GetMinRoadHeight(gs);

        // Any existing BaseWater is destroyed first, so repeated calls replace the water instead
        // of stacking copies.
        GameObject wg = GameObject.Find("BaseWater");
        if (wg != null)
        {
            GameObject.Destroy(wg);
            wg = null;
        }

        wg = Resources.Load("BaseWater") as GameObject;
        if (wg == null)
        {
            return;
        }
        wg = (GameObject)GameObject.Instantiate(wg);

        if (wg == null)
        {
            return;
        }

        // Naming the instance exactly BaseWater lets the next call's GameObject.Find locate it.
        wg.name = "BaseWater";
        wg.AddComponent<WaterTrigger>();
        // Edge blending is always on, and quality is Medium on mobile and High elsewhere.
        WaterBase wb = wg.GetComponent<WaterBase>();
        if (wb != null)
        {
            wb.edgeBlend = true;
            if (gs.IsMobile())
                wb.waterQuality = WaterQuality.Medium;
            else
                wb.waterQuality = WaterQuality.High;
        }

        // Gives each material on the water root's renderer its own render queue in order: the
        // first gets 10000, the second 10001, and so on.
        if (parentWaterObj.GetComponent<Renderer>() != null
            && parentWaterObj.GetComponent<Renderer>().materials != null)
        {
            int j = 0;
            foreach (Material m in parentWaterObj.GetComponent<Renderer>().materials)
            {
                m.renderQueue = 10000 + j;
                j++;
            }
        }
        // Planar reflection is enabled with the skybox only on non-mobile platforms and disabled
        // on mobile.
        PlanarReflection planschild = wg.GetComponent<PlanarReflection>();
        if (planschild != null)
        {
            if (!gs.IsMobile())
            {
                planschild.reflectSkybox = true;
                planschild.enabled = true;
            }
            else
                planschild.enabled = false;

            string[] listlayers = new string[3];
            listlayers[0] = "Default";
            listlayers[1] = "MonsterLayer";
            listlayers[2] = "ProjectileLayer";

            // The mask is cleared and then rebuilt from the three layer names by OR-ing in one bit
            // per layer; for example, layer 8 adds bit 256.
            planschild.reflectionMask.value = 0;
            foreach (string currname in listlayers)
            {
                planschild.reflectionMask.value |= 1 << LayerMask.NameToLayer(currname);
            }

        }

        GerstnerDisplace gdi = wg.GetComponent<GerstnerDisplace>();
        if (gdi != null)
        {
        }

        SpecularLighting sclight = wg.GetComponent<SpecularLighting>();
        if (sclight != null)
        {
            GameObject waterTileObj = GameObjectUtils.FindChild(wg, "Tile");
            if (waterTileObj != null && waterTileObj.GetComponent<Renderer>() != null
                && waterTileObj.GetComponent<Renderer>().sharedMaterial != null)
            {
            }
        }

        // Parenting comes before the recursive layer change, so the whole water hierarchy ends up
        // on the Water layer.
        wg.transform.parent = parentWaterObj.transform;

        GameObjectUtils.SetLayerRecursive(wg, "Water");

        int xi = (int)(cx * gs.zd.awid);
        int yi = (int)(cz * gs.zd.ahgt);

        float ypos = gs.zd.WaterHeight;
        
        if (!UnityZoneGenService.WorldGenTest)
        {
            ypos = gs.zd.heights[xi, yi] * gs.zd.size.Y;

            // In zone mode the water level is the lowest road height in world units minus 1.1,
            // plus the zone type and zone offsets, and it is stored back into gs.zd.WaterHeight.
            // For example, 0.2 × 600 − 1.1 = 118.9 before the offsets. World mode keeps the
            // existing WaterHeight.
            ypos = minHeight2 * gs.zd.size.Y - 1.1f;
            ypos += gs.zd.zoneType.WaterHeightOffset + gs.zd.zone.WaterHeightOffset;
            gs.zd.WaterHeight = ypos;
        }

        float xpos = cx * gs.zd.size.X;
        float zpos = cz * gs.zd.size.Z;
        wg.transform.localPosition = new Vector3(xpos, ypos, zpos);

        // The water tile's scale grows with zone width: with rad 1 and size.X 1000, rad2 is 10, or
        // 20 in world mode.
        float rad2 = rad * gs.zd.size.X / 100.0f;
        if (UnityZoneGenService.WorldGenTest) // for worlds more water
            rad2 = rad2 * 2.0f;

        wg.transform.localScale = new Vector3(rad2, 1, rad2);

        // The underwater plane is also replaced on each call, then placed 30 units below the water
        // surface and stretched 100000 units wide under the same root.
        GameObject wu = GameObject.Find("UnderwaterBase");
        if (wu != null)
        {
            GameObject.Destroy(wu);
            wu = null;
        }

        if (wu == null)
        {
            wu = Resources.Load("UnderwaterBase") as GameObject;
            wu = (GameObject)GameObject.Instantiate(wu);
        }

        if (wu != null)
        {
            // Removing the Unity "(Clone)" suffix lets the GameObject.Find("UnderwaterBase") above
            // locate this instance on the next call.
            wu.name = wu.name.Replace("(Clone)", string.Empty);
            wu.transform.parent = parentWaterObj.transform;
            wu.transform.localPosition = wg.transform.localPosition + new Vector3(0, -30, 0);
            wu.transform.localScale = new Vector3(100000, 1, 100000);
            GameObjectUtils.SetLayerRecursive(wu, "Water");
        }



    }


    // convenience method to just update all patches
    public override void SetAllAlphamaps(GameState gs, float[,,] alphaMaps)
    {
        // Walks the whole terrain grid. In zone mode each patch gets its own 129-by-129 slice of
        // the combined splat array plus a zone id map filled with the current zone; in world mode
        // null overrides are passed and each patch reads gs.zd.alphas and gs.zd.worldZoneIds
        // itself.
        if (gs == null || gs.zd == null || gs.zd.terrainData == null || alphaMaps == null)
            return;

        for (int i = 0; i < gs.zd.TerrainGridSize; i++)
        {
            for (int j = 0; j < gs.zd.TerrainGridSize; j++)
            {
                TerrainData terraindata = gs.zd.terrainData[i, j] as TerrainData;
                if (terraindata == null)
                    continue;

                // Adjacent patches share an edge row, so the stride is one less than the heightmap
                // resolution. If HeightmapResBase were 129, patch 1 would start at index 128, the
                // last index of patch 0.
                int hwidshift = (TerrainController.HeightmapResBase - 1);

                float[,,] overrideSplatmaps = null;
                int[,] overrideZoneIds = null;
                if (!UnityZoneGenService.WorldGenTest && gs.zone != null)
                {
                    TerrainPatchData patch = gs.zd.terrainPatches[i, j];

                    if (patch != null)
                    {
                        // A patch with no zone list gets one entry for the current zone, so the
                        // alphamap coroutine does not exit early for it.
                        if (patch.ZoneIdList == null || patch.ZoneIdList.Count < 1)
                        {
                            patch.ZoneIdList = new List<NameValue>() { new NameValue() { Id = gs.zone.Id, Name = gs.zone.Name } };
                        }

                        // Eight channels are copied, which matches two zones of four channels each
                        // in the per-patch layout. Every cell's zone id is set to the current
                        // zone, both in the override map and on the patch.
                        patch.zoneIds = new int[129, 129];
                        overrideSplatmaps = new float[129, 129, 8];
                        overrideZoneIds = new int[129, 129];
                        for (int n = 0; n < 129; n++)
                        {
                            for (int p = 0; p < 129; p++)
                            {
                                for (int k = 0; k < 8; k++)
                                {
                                    // note: i, j are switched between this and the one below
                                    overrideSplatmaps[n, p, k] = alphaMaps[(j * hwidshift) + n, (i * hwidshift) + p, k];
                                }

                                overrideZoneIds[n, p] = gs.zone.Id;
                                patch.zoneIds[n, p] = gs.zone.Id;
                            }
                        }
                    }
                }
                // Each call starts its own coroutine, so this loop finishes before any alphamap
                // has actually been applied; a patch's HaveSetAlphamaps shows when it is done.
                SetOnePatchAlphamaps(gs, gs.zd.terrainPatches[i, j], gs.zd.terrains[i, j] as Terrain,
                                    overrideSplatmaps, overrideZoneIds);
            }
        }
    }


    /// <summary>
    /// Starts the per-patch alphamap coroutine on the Unity game state and returns at once; nothing
    /// happens if gs is not a UnityGameState.
    /// </summary>
    public void SetOnePatchAlphamaps(GameState gs, TerrainPatchData patch, Terrain terr, float[,,] alphaOverrides = null,
                                        int[,] zoneIdOverrides = null)
    {
        UnityGameState ugs = gs as UnityGameState;
        if (ugs == null)
            return;

        ugs.StartCoroutine(InnerSetOnePatchAlphamaps(gs, patch, terr, alphaOverrides, zoneIdOverrides));
    }

    /// <summary>
    /// Builds one patch's 129-by-129 splat array with four channels for each zone in
    /// patch.ZoneIdList, fills each cell's zone group from the overrides or the global alphas,
    /// normalizes and blurs it, and applies it to the terrain, yielding frames along the way.
    /// </summary>
    private IEnumerator InnerSetOnePatchAlphamaps(GameState gs, TerrainPatchData patch,
                                    Terrain terr,
                                        float[,,] alphaOverrides = null,
                                        int[,] zoneIdOverrides = null)
    {
        if (gs == null || patch == null || terr == null || terr.terrainData == null
                            || gs.zd == null)
        {
            yield break;
        }

        // Stays false while the coroutine runs and becomes true only when the end is reached; any
        // early exit leaves it false.
        patch.HaveSetAlphamaps = false;
        if (patch.ZoneIdList == null || patch.ZoneIdList.Count < 1)
            yield break;

        // Overrides smaller than 129×129×4 are dropped in favour of gs.zd.alphas, and if those are
        // missing as well the patch is left untouched.
        if (alphaOverrides == null || alphaOverrides.GetLength(0) < 129
            || alphaOverrides.GetLength(1) < 129 || alphaOverrides.GetLength(2) < 4)
        {
            alphaOverrides = null;
            if (gs.zd.alphas == null)
                yield break;
        }

        // A zone id map smaller than 129×129 stops the patch instead of falling back.
        if (zoneIdOverrides != null)
        {
            if (zoneIdOverrides.GetLength(0) < 129 || zoneIdOverrides.GetLength(1) < 129)
               yield break;
        }

        // Each zone uses four consecutive channels: the zone at list index t uses channels 4t to
        // 4t+3. For example, two zones give 8 channels, and the second zone fills channels 4 to 7.
        // In world mode only 4 source channels are read per cell.
        int currchannels = 4 * patch.ZoneIdList.Count;
        int readChannelSize = 4;
        if (!UnityZoneGenService.WorldGenTest)
        {
            // In zone mode the override's channel count takes priority, and all channels are read
            // per cell.
            if (alphaOverrides != null && alphaOverrides.GetLength(2) != currchannels)
            {
                currchannels = alphaOverrides.GetLength(2);
            }

            readChannelSize = currchannels;
        }

        int size = 129;
        float[,,] newAlphas = new float[size, size, currchannels];

        // The source window uses patch.Y for the first array index and patch.X for the second,
        // matching the swapped indices in SetAllAlphamaps.
        int startx = patch.Y * (TerrainController.HeightmapResBase - 1);
        int starty = patch.X * (TerrainController.HeightmapResBase - 1);

        float[] oneCellAlphas = new float[currchannels];



        // do the first pass to apply all of the minimap values
        for (int i = 0; i < 129; i++)
        {
            // Yields once halfway through the rows so the first pass is spread over two frames.
            if (i == 64)
            {
                yield return 1;
            }

            for (int j = 0; j < 129; j++)
            {

                // A cell's zone comes from the override map, then the world zone id grid, and
                // otherwise the patch's first zone.
                int currZoneId = -1;
                if (zoneIdOverrides != null)
                    currZoneId = zoneIdOverrides[i, j];
                else if (gs.zd.worldZoneIds != null)
                {
                    // for the world, 
                    currZoneId = gs.zd.worldZoneIds[startx + i, starty + j];
                }
                else if (patch.ZoneIdList.Count > 0)
                {
                    currZoneId = patch.ZoneIdList[0].Id;
                }
                else
                    continue;

                // If the cell's zone is not in the patch's list, the cell is skipped and stays all
                // zero until the blur pass.
                int t = -1;
                for (int m = 0; m < patch.ZoneIdList.Count; m++)
                {
                    if (patch.ZoneIdList[m].Id == currZoneId)
                        t = m;
                }

                if (t < 0)
                    continue;

                int offset = (t * 4);

                // The scratch buffer is reused for every cell, so it is zeroed first to keep the
                // previous cell's values out.
                for (int k = 0; k < currchannels; k++)
                {
                    oneCellAlphas[k] = 0;
                }

                float sum = 0;
                for (int k = 0; k < (readChannelSize); k++)
                {
                    if (alphaOverrides == null)
                    {
                        oneCellAlphas[k + offset] = gs.zd.alphas[startx + i, starty + j, k];
                        sum += oneCellAlphas[k + offset];
                    }
                    else
                    {
                        oneCellAlphas[k + offset] = alphaOverrides[i, j, k];
                        sum += oneCellAlphas[k + offset];
                    }
                }

                // A group summing below 0.01 becomes fully the zone's first channel. Sums from
                // 0.01 up to 0.95 are scaled to 1, so 0.2 and 0.2 become 0.5 and 0.5. Sums of 0.95
                // or more are kept as they are.
                if (sum < .01f)
                    oneCellAlphas[0 + offset] = 1;
                else if (sum < .95f)
                {
                    for (int k = 0; k < (readChannelSize); k++)
                    {
                        oneCellAlphas[offset + k] = oneCellAlphas[offset + k] / sum;
                    }
                }

                for (int p = 0; p < 1; p++)
                {
                    for (int k = 0; k < 1; k++)
                    {
                        // not sure why the off arrays are inverted, i, j vs j, i because the accessors are [i,j] on both patch and map
                        // but this is the correct combo: x,y <-> y,x with this inverted patch assignment
                        int destx = i + p;
                        int desty = j + k;

                        for (int n = 0; n < currchannels; n++)
                        {
                            newAlphas[destx, desty, n] = oneCellAlphas[n];
                        }
                    }
                }
            }

        }



        // A mismatch between prototype count and channel count is only logged here; the final
        // check below decides whether to apply.
        if (terr.terrainData.splatPrototypes == null || terr.terrainData.splatPrototypes.Length != newAlphas.GetLength(2))
        {
            Debug.Log("Setting wrong splatmap sizes on " + patch.X + " -- " + patch.Y);
        }

        yield return 1;
        yield return 1;
        float[,,] finalAlphas = new float[size, size, currchannels];
        yield return 1;
        float totalWeight = 0;
        float totalValue = 0;
        // A plus-shaped blur: each value is averaged with its four neighbours, each weighted 0.3.
        // An interior cell at 1 with neighbours at 0 becomes 1 / 2.2 ≈ 0.455. Edge and corner
        // cells count only the neighbours they have, so their weights are 1.9 and 1.6.
        float falloff = .3f;
        for (int i = 0; i < size; i++)
        {
            if (i == 64)
                yield return 1;

            for (int j = 0; j < size; j++)
            {
                for (int k = 0; k < currchannels; k++)
                {
                    totalValue = newAlphas[i, j, k];
                    totalWeight = 1;
                    if (i > 0)
                    {
                        totalValue = totalValue + (newAlphas[i - 1, j, k] * falloff);
                        totalWeight = totalWeight + falloff;
                    }

                    if (i < (size - 1))
                    {
                        totalValue = totalValue + (newAlphas[i + 1, j, k] * falloff);
                        totalWeight = totalWeight + falloff;
                    }

                    if (j > 0)
                    {
                        totalValue = totalValue + (newAlphas[i, j - 1, k] * falloff);
                        totalWeight = totalWeight + falloff;
                    }

                    if (j < (size - 1))
                    {
                        totalValue = totalValue + (newAlphas[i, j + 1, k] * falloff);
                        totalWeight = totalWeight + falloff;
                    }

                    finalAlphas[i, j, k] = totalValue / totalWeight;
                }
            }
        }

        // The terrain is checked again because frames have passed since the start, and the Terrain
        // may have been destroyed in the meantime.
        if (terr == null || terr.terrainData == null)
        {
            yield break;
        }

        // The alphamap is applied only when the terrain's splat prototype count equals the channel
        // count; otherwise it is logged and skipped.
        if (terr.terrainData.splatPrototypes == null || terr.terrainData.splatPrototypes.Length != finalAlphas.GetLength(2))
        {
           Debug.Log("Setting wrong splatmap sizes on " + patch.X + " -- " + patch.Y);
        }
        else
        {
            yield return 1;
            terr.terrainData.SetAlphamaps(0, 0, finalAlphas);

            // Neighbours are set up again only after this patch's alphamap has been applied.
            UnityZoneGenData uzd = gs.zd as UnityZoneGenData;
            if (uzd != null)
            {
                uzd.SetOneTerrainNeighbors(gs, patch.X, patch.Y);
            }
        }

        patch.HaveSetAlphamaps = true;
    }

    /// <summary>
    /// Unlike the alphamaps, heights are written synchronously for every patch in the grid before
    /// this method returns.
    /// </summary>
    public override void SetAllHeightmaps(GameState gs, float[,] heights)
    {

        if (gs == null || gs.zd == null || gs.zd.terrainData == null || heights == null)
            return;

        for (int i = 0; i < gs.zd.TerrainGridSize; i++)
        {
            for (int j = 0; j < gs.zd.TerrainGridSize; j++)
            {
                SetOnePatchHeightmaps(gs, gs.zd.terrainPatches[i, j], gs.zd.terrains[i, j] as Terrain, heights);
            }
        }
    }

    /// <summary>
    /// A height override of at least 129×129 is written to the patch as is. Without one, a
    /// 129-by-129 window is cut from the global heights using the same swapped axes as the
    /// alphamaps.
    /// </summary>
    public void SetOnePatchHeightmaps(GameState gs, TerrainPatchData patch, Terrain terr,
                                            float[,] globalHeights,  float[,] heightOverrides = null)
    {

        if (gs == null || patch == null || terr == null || terr.terrainData == null)
        {
            return;
        }

        int x = patch.X;
        int y = patch.Y;

        if (gs == null || x < 0 || y < 0 || gs.zd == null ||
            x >= gs.zd.TerrainGridSize || y >= gs.zd.TerrainGridSize || gs.zd.terrainData == null)
            return;

        // Heights go to the grid's TerrainData at the patch coordinates; terr is only checked for
        // null.
        TerrainData terraindata = gs.zd.terrainData[x, y] as TerrainData;
        if (terraindata == null)
            return;

        if (heightOverrides == null || heightOverrides.GetLength(0) < 129 || heightOverrides.GetLength(1) < 129)
        {
            heightOverrides = null;
            if (globalHeights == null)
                return;
        }

        if (heightOverrides != null)
        {
            terraindata.SetHeights(0, 0, heightOverrides);
            return;
        }

        float[,] passheights = new float[129, 129];

        // The first array index comes from y and the second from x. For example, with a stride of
        // 128, patch x=2, y=1 reads rows 128–256 and columns 256–384.
        int ystart = y * (TerrainController.HeightmapResBase - 1);
        int xstart = x * (TerrainController.HeightmapResBase - 1);

        for (int i = 0; i < 129; i++)
        {
            for (int j = 0; j < 129; j++)
            {
                if (heightOverrides != null)
                {
                    passheights[i, j] = heightOverrides[i, j];
                }
                else
                {
                    passheights[i, j] = globalHeights[ystart + i, xstart + j];  // note: heights are switched, see above
                }
            }
        }


        terraindata.SetHeights(0, 0, passheights);
    }

}
