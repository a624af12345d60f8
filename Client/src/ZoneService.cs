/*
 * Places a monster's scene object into the current zone and keeps the Unity objects in step with
 * the game state. When no object exists yet, it builds one, wires its controller, world-monster
 * component and data links, then positions it at a named zone entrance at terrain height and
 * registers it with the monster generation service. A second routine moves the player across the
 * splat alpha grid to nearby open, above-water ground. The file also sets the HUD zone title,
 * resets zone data and returns to the main menu on exit, and declares a plain field holder.
 */
using System;
using UnityEngine;
using Domain;
using Domain.Rpg;
using Services;
using Services.Rpg;
// In the Unity ZoneService, we'll handle all of the MonoBehaviour synchronization such that we
// don't do anything that doesn't exist in the GameState/Domain. 

public class UnityZoneService : ZoneService
{
    public UnityZoneService()
    {

    }

    /// <summary>
    /// Loads the "skeletonNormal" resource and clones it. If the load or clone yields null, it uses
    /// a capsule primitive instead. A trigger capsule collider with radius 1 and height 2 is then
    /// added either way.
    /// </summary>
    public virtual GameObject SetupPlayerAvatar(GameState gs)
    {
        GameObject go = Resources.Load("skeletonNormal") as GameObject;

        if (go != null)
        {
            // Resources.Load returns the asset itself, so the clone is what gets changed and
            // placed; editing the loaded object directly would change the asset.
            go = UnityEngine.Object.Instantiate<GameObject>(go);
        }

        if (go == null)
        {
            // Just use a capsule as the prefab for a instantiated object.
            go = GameObject.CreatePrimitive(PrimitiveType.Capsule);
        }

        CapsuleCollider capsuleCollider = go.AddComponent<CapsuleCollider>();
        capsuleCollider.radius = 1.0f;
        capsuleCollider.height = 2.0f;
        capsuleCollider.isTrigger = true;

        // Set the name of the Player object
        go.name = "Player";

        return go; 
    }
    
    // Override base class to get the various extended features done....
    public override bool AddPlayerToZone(GameState gsIn, MoveToZoneData mtz)
    {
        // Every guard returns false before any scene object is made or moved, so a rejected call
        // leaves the scene as it was.
        if(mtz == null)
        {
            return false;
        }

        string entranceName = mtz.entrance;
        IMonster monster = mtz.ch;
        bool isPlayer = false;

        UnityGameState gs = gsIn as UnityGameState;
        
        if (gs == null)
        {
            return false; 
        }

        if (monster == null)
        {
            return false; 
        }
        

        if(gs.world == null)
        {
            return false; 
        }

        Zone z = gs.zone;

        if(z == null)
        {
            return false; 
        }

        // Only the game state's own character counts as the player. Only that case reuses the
        // cached PlayerObject, so every other monster gets a newly built object.
        if(gs.ch.Id == monster.Id)
        {
            isPlayer = true;
        }

        UnityMonsterGenService ums = gs.fact.GetInstance<IMonsterGenService>() as UnityMonsterGenService;
        GameObject playerGo = null; 

        if(isPlayer)
        {
            playerGo = PlayerObject.Get(); 
        }

        // The whole build and wiring block runs only for a new object. A reused player object only
        // gets its parent, position and registration redone below.
        if (playerGo == null)
        {
            playerGo = SetupPlayerAvatar(gs);
            if (isPlayer)
            {
                PlayerObject.Set(playerGo);
            }

            // Make sure the CharacterController is there and correct.
            var charController = playerGo.GetComponent<CharacterController>();
            if(charController == null)
            {
                charController = playerGo.AddComponent<CharacterController>();
            }

            // With the CharacterController's default height of 2, a center of y=1 puts the
            // capsule's bottom at the object's origin. That origin is later placed at the sampled
            // terrain height.
            charController.center = new Vector3(0, 1.0f, 0);

            if (isPlayer)
            {
                charController.stepOffset = 0.85f; // Step up height - the player should not step up that much...
                charController.slopeLimit = 45.0f; 
            }
            else
            {
                // Non-player monsters may step up 1.5 units and climb slopes up to 89 degrees,
                // against 0.85 and 45 for the player.
                charController.stepOffset = 1.5f;
                charController.slopeLimit = 89.0f;
            }

            MonsterController mc = ums.AddMovementController(playerGo, true) as PlayerController;
            // Replaces the plain "Player" name from SetupPlayerAvatar with one per monster; Id 42
            // gives "Player42". Both forms contain "Player", which the log check in
            // MovePlayerToRoad looks for.
            playerGo.name = "Player" + monster.Id;

            UnityWorldMonster wm = playerGo.GetComponent<UnityWorldMonster>();
            if (wm == null && ums != null)
            {
                wm = ums.AddWorldMonsterComponent(playerGo);
            }

            if (wm != null)
            {
                ums.SetupExtraData(gs, wm, playerGo, mtz);
            }

            playerGo.layer = LayerMask.NameToLayer("MonsterLayer");

            if(playerGo.GetComponent<Renderer>() != null)
            {
                playerGo.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                playerGo.GetComponent<Renderer>().receiveShadows = true;
            }

            // Find and setup "magicParticle"

            GameObject particleChild = GameObjectUtils.FindChild(playerGo, "magicParticle");
            if(particleChild != null)
            {
                particleChild.SetActive(false);
            }

            // Links the component to its monster data and its own object. The next step sets the
            // reverse link from data to component.
            wm.DataObject = monster;
            wm.WorldObject = playerGo; 

             // Make sure the bi-directional link is setup!
            if (wm.DataObject != null)
            {
                wm.DataObject.SetWorldMonster(wm);
            }

            // This will set things such as the correct movement controller scripts,
            // and any other data-based setup needed. So this is kind of a 
            // sister-call to UnityMonsterGenService.GenerateWorldObject().
            if(ums != null)
            {
                ums.FinalizeMonster(gs, wm);
            }
        }

        // Set the appropriate parent
        GameObject tileMapRoot = GameObjectUtils.FindSingleton("MonsterRoot");
        
        // If "MonsterRoot" is found, the object is parented under it. The entrance position is
        // then set as a local position, so it is relative to that root's transform.
        if(tileMapRoot != null)
        {
            playerGo.transform.parent = tileMapRoot.transform;
        }

        float newRotation = 0.0f;

        // An empty or null entrance falls back to "s". Lowercasing makes the lookup ignore case,
        // so "North" and "north" give the same entrance.
        if(string.IsNullOrEmpty(entranceName))
        {
            entranceName = "s";
        }

        entranceName = entranceName.ToLower();

        MyPointF entranceLocation = null;

        entranceLocation = GetEntranceLocation(gs, gs.world.Id, z.Id, entranceName);
        PlayerController pc = playerGo.GetComponent<PlayerController>();
        // The camera offset goes back to its start value only when the object carries a
        // PlayerController.
        if(pc != null)
        {
            RpgMouseInputs.CameraOffset = RpgMouseInputs.StartCameraOffset;
        }

        // The world stub's X and Z override the named entrance when that entrance was found.
        if(mtz.WorldStub != null && entranceLocation != null)
        {
            entranceLocation.X = mtz.WorldStub.X;
            entranceLocation.Z = mtz.WorldStub.Z; 
        }

        if (entranceLocation != null)
        {
            // The Y of 0 is only a placeholder; the height is taken from terrain sampling at this
            // X and Z. Rotation still comes from the entrance name even when the world stub
            // replaced X and Z.
            Vector3 newPosition = new Vector3(entranceLocation.X, 0.0f, entranceLocation.Z);
            newRotation = GetEntranceRotation(entranceName);

            playerGo.transform.localRotation = Quaternion.Euler(new Vector3(0, newRotation, 0)); 

            // Figure out the correct height.

            float height = gs.zd.SampleHeight(newPosition.x, newPosition.y, newPosition.z); 

            Vector3 correctedNewPosition = new Vector3(
                newPosition.x,
                height,
                newPosition.z
            );

            playerGo.transform.localPosition = correctedNewPosition;
        }

        // Without the generation service the object is placed but never registered, and the call
        // still reports success.
        if(ums == null)
        {
            return true; 
        }

        // Was this monster already here...?
        
        IWorldMonster foundMonster = ums.FindMonster(gs, monster.Id);

        // It wasn't... Let's add it here.

        if(foundMonster == null)
        {
            // Registration happens only when no monster with this Id is known yet, so calling
            // again for the same monster does not add it twice.
            foundMonster = playerGo.GetComponent<UnityWorldMonster>();

            if(foundMonster != null)
            {
                foundMonster.DataObject = monster;
                ums.AddMonster(gs, foundMonster);
            }
        }

        if(mtz.WorldStub != null && foundMonster != null)
        {
            // The world stub update runs for both newly registered and already known monsters.
            ums.UpdateWorldObject(gs, foundMonster, mtz.WorldStub, true);
        }

        return true; 
    }
    
    // Alternate, but unused API to get the player out to the road....
    public void MovePlayerToRoad(GameState gs)
    {
        if(gs == null || gs.zd == null)
        {
            return; 
        }

        GameObject go = PlayerObject.Get(); 

        if(go == null)
        {
            return;
        }

        // The object is activated before the move, so it is visible wherever it ends up.
        go.SetActive(true);

        // Player's current location....
        float w = gs.zd.size.X;
        float h = gs.zd.size.Z;

        int aw = gs.zd.awid;
        int ah = gs.zd.ahgt;

        float normx, normz;

        // Divides the world position by the zone size to get a 0..1 fraction, then scales it to an
        // alpha grid cell. For example, w=512, aw=256 and x=100 give 100/512*256 = cell 50.
        normx = go.transform.localPosition.x / w;
        normz = go.transform.localPosition.z / h;

        int xs = (int)(normx * aw);
        int zs = (int)(normz * ah);

        int xhalf = aw / 2;
        int zhalf = ah / 2;

        // dist is the straight-line cell distance from the grid center, and maxRadialDist is the
        // larger axis offset. A candidate must be within dist+5 and no farther out on either axis.
        // With center 128 and the player at (50,128), cell (49,128) has offset 79 > 78 and is
        // rejected, so the search never moves outward.
        double dist = Math.Sqrt((xs - xhalf) * (xs - xhalf) + (zs - zhalf) * (zs - zhalf));

        bool foundOpen = false;

        int tx, tz;

        tx = xs;
        tz = zs;

        float maxRadialDist;

        float dx = Mathf.Abs(xs - xhalf);
        float dz = Mathf.Abs(zs - zhalf);

        maxRadialDist = Mathf.Max(dx, dz);

        float[,,] al = gs.zd.alphas;
        gs.zd.awid = al.GetLength(0);
        gs.zd.ahgt = al.GetLength(1);

        // Look for open space
        for (int r = 1; r <= 30; r += 2)
        {
            if (foundOpen)
            {
                break;
            }

            for(int x = xs - r; x <= xs + r; ++ x)
            {
                if (foundOpen)
                {
                    break;
                }

                if (x < 0 || x >= aw)
                {
                    continue; 
                }

                for(int z = zs - r; z <= zs + r; ++ z)
                {
                    if (z < 0 || z >= ah)
                    {
                        continue; 
                    }

                    // If we're too far from the majority file, don't use this spot....
                    // Look for a larger square here; to be "filled in" radially out. 

                    double distSquare = Math.Sqrt((x - xhalf) * (x - xhalf) + (z - zhalf) * (z - zhalf));
                    float xr = x * w / aw;
                    float zr = z * h / ah; 
                    // Each cell is turned back into world X and Z and its height is sampled. Cells
                    // less than 0.1 above the water height are skipped.
                    float yr = gs.zd.SampleHeight(xr, 1000.0f, zr);

                    if(yr < gs.zd.WaterHeight + 0.1f)
                    {
                        continue; 
                    }

                    float fdx = Mathf.Abs(x - xhalf);
                    float fdz = Mathf.Abs(z - zhalf);

                    float maxSquareDist = Mathf.Max(fdx, fdz);

                    if(distSquare > dist + 5 || maxSquareDist > maxRadialDist)
                    {
                        continue; 
                    }

                    float pres = gs.zd.GetAverageSplatNear(gs, z, x, 1, 2);

                    // A cell is accepted when its nearby average splat value reaches 0.7. The
                    // first hit in scan order wins, which is the lowest x and then the lowest z
                    // within the first square that has one.
                    if(pres >= 0.7f)
                    {
                        foundOpen = true;
                        tx = x;
                        tz = z; 
                        break;
                    }
                }
            }
        }

        float newx = 0.0f;
        float newz = 0.0f; 

        // Set the new location.
        if(foundOpen)
        {
            // Turns the cell back into world units; cell 50 with w=512 and aw=256 gives 100. If no
            // cell was found, the position stays unchanged.
            newx = tx * w / aw;
            newz = tz * h / ah; 
            float newy = gs.zd.SampleHeight(newx, 500.0f, newz);
            go.transform.localPosition = new Vector3(newx, newy, newz);

            if(go.name.IndexOf("Player") >= 0)
            {
                UnityEngine.Debug.Log("MPTR: " + newx + " " + newy + " " + newz);
            }
        }

        if(gs != null && gs.fact != null)
        {
            var ovis = gs.fact.GetInstance<ObjectVisibilityService>();
            // The visibility update runs whether or not the object moved.
            ovis.FullUpdate();
        }
    }

    public virtual void SetZoneTitle(GameState gs, string name)
    {
        // Does nothing when there is no game state or factory. Otherwise it writes the name into
        // "ZoneNameText" on the "HUD" screen.
        if(gs == null || gs.fact == null)
        {
            return; 
        }

        var ss = gs.fact.GetInstance<IScreenService>();

        ss.SetText(gs, "HUD", "ZoneNameText", name);
    }

    public override void ExitZone(GameState gs)
    {
        UnityEngine.Debug.Log("On exit zone");

        // Closes the realtime connection first. A fresh ZoneGenData then replaces the zone data,
        // and ClearDataZoneGen runs on it before the main menu is shown.
        RealtimeClient.Close();

        var cdzg = new ClearDataZoneGen();

        gs.zd = new ZoneGenData();

        cdzg.Generate(gs);

        var ss = gs.fact.GetInstance<IScreenService>();

        ss.ShowScreen(gs, "MainMenu", true);
    }
}

/// <summary>
/// Holds fields only, with no behavior. rotation starts as null, and every other field keeps its
/// type's default until set.
/// </summary>
public class DownloadObjectData
{
    public UnityGameState ugs;
    public Zone zone;
    public ZoneType zoneType;
    public string url;
    public IIndexedGameItem gameItem;
    public int xGrid;
    public int yGrid;
    public int x;
    public int y;
    public float zOffset;
    public MyPointF rotation = null;
    public object data;
}
