/*
 * Creates and manages the Unity scene objects for monsters on top of the shared base generator.
 * Art comes either from a built-in primitive or from the art service, whose callback stores the
 * prefab and hands control back to AfterLoadArtInstance in the base class. SetupWorldMonster turns
 * a loaded art instance into a monster by adding a layer, a trigger collider, movement and
 * character controllers, animation and a health bar. SetInitialState places each monster on the
 * sampled terrain height and leaves it registered but hidden. CullVisibilityNear then flags nearby
 * hidden monsters with NeedToActivate, and UpdateWorldObject, fed by network stubs, steers them,
 * snaps them into place and shows them. A repeating coroutine, started once, drives the cleanup
 * step.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Services.Rpg;
using Domain;
using Domain.Rpg;
using Domain.ClientServer;

public class UnityMonsterGenService : BaseMonsterGenService<UnityWorldMonster, GameObject, BaseMonster>, IMonsterGenService {

    #region Fields

    /// <summary>
    /// Set once the cleanup coroutine has been launched, so StartCleanupProcess starts it at most
    /// once per service instance; nothing here resets it.
    /// </summary>
    private bool _startedCleanup = false;

    private MyRandom updateRand = new MyRandom();

    #endregion

    #region Constructors

    public UnityMonsterGenService() {
    }
    #endregion

    #region Methods

    /// <summary>
    /// Attaches or reuses a child named LightSource seven units above the monster and gives it a
    /// Light. It returns early on any null argument, on missing monster data, or on a mobile game
    /// state. RpgCharacter data counts as a player and gets a brighter, wider light (intensity 0.9,
    /// range 40) than other monsters (0.6, range 15).
    /// </summary>
    public void AddLight(GameState gs, IWorldMonster wm, GameObject go) {

        if (go == null || gs == null || wm == null) {
            return;
        }

        GameObject temp = GameObjectUtils.FindChild(go, "LightSource");
        Light lt = null;
        bool isPlayer = false;
        IMonster md = wm.DataObject;
        if (md == null) {
            return;
        }

        // only add lights on pc
        if (gs.IsMobile()) {
            return;
        }

        RpgCharacter ch = md as RpgCharacter;
        if (ch != null) {
            isPlayer = true;
        }

        if (temp == null) {
            temp = new GameObject();
            temp.name = "LightSource";
            temp.transform.parent = go.transform;
            float h = 7;
            temp.transform.localPosition = new Vector3(0, h, 0);
        }

        float intens = isPlayer ? 0.9f : 0.6f;
        float range = isPlayer ? 40 : 15;
        Color c = new Color(1, 1, 0.8f);
        // Intensity, color, range and shadow settings are applied only when the Light is first
        // added; a Light that already exists keeps its own values.
        lt = temp.GetComponent<Light>();
        if (lt == null) {
            lt = temp.AddComponent<Light>();
            lt.intensity = intens;
            lt.color = c;
            lt.range = range;
            lt.shadows = LightShadows.None;
        }

        // With the fixed value of 12, the 7 to 18 window always matches, so the light object is
        // set inactive; only a value outside that window would switch it on.
        float highestIntens = 12; // sunlight
        if (highestIntens >= 7 && highestIntens <= 18) {
            temp.SetActive(false);
        }
        else {
            temp.SetActive(true);
        }
    }

    /// <summary>
    /// Drops every known monster back onto the terrain by keeping its local x and z and replacing y
    /// with the zone's sampled height. Entries without a GameObject are skipped, and the room
    /// argument is not used.
    /// </summary>
    public override void ForcePlaceMonsters(GameState gs, IRoom room) {

        if (gs == null || gs.zd == null) {
            return;
        }

        IDictionary<string, IWorldMonster> monst = GetMonsters(gs);
        if (monst == null) {
            return;
        }

        // remind, isn't like zonegen where they don't have a height
        // they do because they've been destroyed and respawned
        foreach(IWorldMonster wm in monst.Values) {
            GameObject go = wm.WorldObject as GameObject;
            if (go == null) {
                continue;
            }
            Vector3 v = go.transform.localPosition;
            float y = gs.zd.SampleHeight(v.x, v.y, v.z);
            go.transform.localPosition = new Vector3(v.x, y, v.z);
        }
    }

    // have to do this to get a hook to the object
    public override void Create(GameState gs, MonsterGenData md, GameStateObjectDelegate handler) {
        // InnerCreate is deferred through a coroutine on the Unity game state; if gs is not a
        // UnityGameState, nothing is created and the handler is never called.
        UnityGameState ugs = gs as UnityGameState;
        if (ugs == null) {
            return;
        }
        ugs.StartCoroutine(MidCreate(gs, md, handler));
    }

    /// <summary>
    /// Unity treats a yielded plain value like null and resumes the coroutine on the next frame,
    /// then InnerCreate runs with the original arguments.
    /// </summary>
    private IEnumerator MidCreate(GameState gs, MonsterGenData md, GameStateObjectDelegate handler) {
        // wait one frame to allow object creation to finish
        yield return 1;
        InnerCreate(gs, md, handler);
    }

    /// <summary>
    /// The renderer is made to cast and receive shadows, the object is moved to MonsterLayer, its
    /// collider (or a new capsule) becomes a trigger, and a movement controller and a
    /// CharacterController are ensured. The resulting UnityWorldMonster is linked to the object and
    /// its gen data, finalized, and then stored in fmd.Wm.
    /// </summary>
    protected override void SetupWorldMonster(GameState gs, FullMonsterGenData fmd) {

        if (gs == null || fmd == null || fmd.ArtInstance == null) {
            return;
        }

        GameObject mgo = fmd.ArtInstance as GameObject;
        if (mgo == null) {
            return;
        }

        if (mgo.GetComponent<Renderer>() != null) {
            mgo.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            mgo.GetComponent<Renderer>().receiveShadows = true;
        }

        fmd.ArtInstance = mgo;

        mgo.layer = LayerMask.NameToLayer("MonsterLayer");
        Collider col = GameObjectUtils.GetComponentNamed<Collider>(mgo, string.Empty);
        if (col == null) {
            col = mgo.AddComponent<CapsuleCollider>();
        }
        col.isTrigger = true;
        UnityWorldMonster wm = mgo.GetComponent<UnityWorldMonster>();
        // The collider is doubled only when the UnityWorldMonster component is newly added, so an
        // object that was already set up is not enlarged again.
        if (wm == null) {
            wm = AddWorldMonsterComponent(mgo);
            TriggerUtils.IncreaseColliderSize(col, 2);
        }
        // Passing false makes a new controller a MonsterController; an existing MovementController
        // of any kind is kept.
        AddMovementController(mgo, false);

        CharacterController cc = mgo.GetComponent<CharacterController>();
        if (cc == null) {
            cc = mgo.AddComponent<CharacterController>();
        }
        // A 1.5 step offset and an 89 degree slope limit let the controller walk almost any
        // terrain slope; its center sits one unit up.
        cc.stepOffset = 1.5f;
        cc.slopeLimit = 89;
        cc.center = new Vector3(0, 1, 0);

        wm.WorldObject = mgo;
        wm.GenData = fmd.Md;
        FinalizeMonster(gs, wm);
        fmd.Wm = wm;
    }

    /// <summary>
    /// Returns the existing MovementController if there is one. Otherwise it adds a
    /// PlayerController when isStartPlayer is true and a MonsterController when it is false. Null
    /// art yields null.
    /// </summary>
    public virtual MovementController AddMovementController(GameObject art, bool isStartPlayer) {
        if (art == null) {
            return null;
        }
        MovementController mc = art.GetComponent<MovementController>();
        if (mc != null) {
            return mc;
        }
        if (isStartPlayer) {
            mc = art.AddComponent<PlayerController>();
        }
        else {
            mc = art.AddComponent<MonsterController>();
        }
        return mc;
    }

    /// <summary>
    /// Empty hook that subclasses can override to attach extra per-monster data.
    /// </summary>
    public virtual void SetupExtraData(GameState gs, UnityWorldMonster monst, GameObject player, MoveToZoneData mtz) {
    }

    /// <summary>
    /// Returns the existing UnityWorldMonster or adds a new one, so repeated calls never stack
    /// components; null art yields null.
    /// </summary>
    public virtual UnityWorldMonster AddWorldMonsterComponent(GameObject art) {
        if (art == null) {
            return null;
        }

        UnityWorldMonster wm = art.GetComponent<UnityWorldMonster>();
        if (wm != null) {
            return wm;
        }

        return art.AddComponent<UnityWorldMonster>();
    }

    // have to set this up after the fmd.Star is determined    
    public override void FinalizeMonster(GameState gs, IWorldMonster comp) {
        if (comp == null) {
            return;
        }
        // A MonsterAnimationController is added only when the world object is a GameObject, but
        // MonsterHealthBar.Create runs in either case.
        var comp1 = comp.WorldObject as GameObject;
        if (comp1 != null) {
            comp1.AddComponent<MonsterAnimationController>();
        }
        MonsterHealthBar.Create(gs, comp);
    }

    public override void FinalizeAvatar(GameState gs, IWorldMonster comp) {
    }

    /// <summary>
    /// Tears down every monster under the MonsterRoot singleton. Children are first copied into a
    /// list so the loop does not walk the transform while objects are being removed. Each
    /// UnityWorldMonster then goes through Destroy, leftovers are destroyed, and MonsterPool is
    /// emptied. If MonsterRoot is missing, nothing happens, the pool included.
    /// </summary>
    public override void DestroyAllActive(GameState gs) {
        GameObject go = GameObjectUtils.FindSingleton("MonsterRoot");
        if (go == null) {
            return;
        }
        IList<GameObject> list = new List<GameObject>();
        foreach ( object o in go.transform) {
            Transform tr = o as Transform;
            if (tr != null && tr.gameObject != null) {
                list.Add(tr.gameObject);
            }
        }

        // destroyed lost wm's and cleaned them from the world id list
        foreach (GameObject go2 in list) {
            UnityWorldMonster wm = go2.GetComponent<UnityWorldMonster>();
            if (wm != null) {
                Destroy(gs, wm);
            }
        }

        GameObjectUtils.DestroyAllChildren(go);

        GameObject go3 = GameObjectUtils.FindSingleton("MonsterPool");
        GameObjectUtils.DestroyAllChildren(go3);
    }

    /// <summary>
    /// Art is chosen by ArtUrl after lowercasing it: cube, cylinder and sphere become Unity
    /// primitives at once. Any other value is requested from the art service's creatureprefabs set,
    /// with fmd as callback data, and arrives later through OnDownloadMonster.
    /// </summary>
    protected override void LoadArtInstance(GameState gs, FullMonsterGenData fmd) {

        if (fmd == null || fmd.Mtype == null || string.IsNullOrEmpty(fmd.Mtype.ArtUrl)) {
            return;
        }
        string url = fmd.Mtype.ArtUrl;
        if (string.IsNullOrEmpty(url)) {
            return;
        }

        // special case for very simple art
        if (url.ToLower() == "cube") {
            fmd.ArtInstance = GameObject.CreatePrimitive(PrimitiveType.Cube);
        }
        else if (url.ToLower() == "cylinder") {
            fmd.ArtInstance = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
        }
        else if (url.ToLower() == "sphere") {
            fmd.ArtInstance = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        }
        else {
            IArtService artService = gs.fact.GetInstance<IArtService>();
            artService.Load(gs, "creatureprefabs", fmd.Mtype.ArtUrl, OnDownloadMonster, fmd, null);
        }
    }

    /// <summary>
    /// This is the art-service callback: obj is the loaded prefab and data is the
    /// FullMonsterGenData passed at load time. If either has another type, the load is dropped
    /// silently; otherwise the received object becomes ArtInstance before the base pipeline
    /// continues.
    /// </summary>
    private void OnDownloadMonster(GameState gs, string url, object obj, object data) {

        FullMonsterGenData fmd = data as FullMonsterGenData;
        GameObject prefab = obj as GameObject;
        if (fmd == null || prefab == null) {
            return;
        }
        fmd.ArtInstance = prefab;

        AfterLoadArtInstance(gs, fmd);
    }

    /// <summary>
    /// On activation the object is reparented under MonsterRoot when that exists, shown, and then
    /// StartUpdates is called. A null or non-GameObject world object is ignored.
    /// </summary>
    protected override void SetActive(GameState gsIn, IWorldMonster wm, bool active) {

        if (wm == null) {
            return;
        }

        GameObject go = wm.WorldObject as GameObject;
        if (go == null) {
            return;
        }

        if (active) {
            GameObject root = GameObjectUtils.FindSingleton("MonsterRoot");
            if (root != null) {
                go.transform.parent = root.transform;
            }
            go.SetActive(true);
            wm.StartUpdates(gsIn);
        }
        else {
            // Deactivating stops updates and hides the GameObject.
            wm.StopUpdates(gsIn);
            go.SetActive(false);
        }
    }

    /// <summary>
    /// The object is detached from its parent before Destroy, which Unity carries out at the end of
    /// the frame, so it leaves MonsterRoot's children immediately.
    /// </summary>
    protected override void DestroyWorldObject(GameState gs, GameObject art) {
        if (art == null) {
            return;
        }
        art.transform.parent = null;
        UnityEngine.Object.Destroy(art);
    }

    /// <summary>
    /// If gs is not a UnityGameState, the flag stays false and a later call can try again.
    /// </summary>
    protected override void StartCleanupProcess(GameState gs) {
        if (_startedCleanup) {
            return;
        }
        UnityGameState ugs = gs as UnityGameState;
        if (ugs != null) {
            ugs.StartCoroutine(InnerCleanupProcess(gs));
            _startedCleanup = true;
        }
    }

    /// <summary>
    /// Runs until the coroutine is stopped or its host is destroyed, calling OnCleanupStep about
    /// every 1.723 seconds.
    /// </summary>
    private IEnumerator InnerCleanupProcess(GameState gs) {
        while (true) {
            yield return new WaitForSeconds(1.723f);
            OnCleanupStep(gs);
        }
    }

    // have to call set active to get it into the list of active monsters
    protected override void SetInitialState(GameState gs, IWorldMonster wm, float x, float y, float rotDegrees) {
        if (gs == null || wm == null || gs.zd == null) {
            return;
        }
        var go = wm.WorldObject as GameObject;
        if (go == null) {
            return;
        }
        // The coordinates are swapped: the incoming y becomes world x and x becomes world z, and
        // height is sampled there. For example, x=10 and y=300 place the object at (300, h, 10).
        float h = gs.zd.SampleHeight(y, 200, x);
        Vector3 pos = new Vector3(y, h, x);
        if (go.name.IndexOf("Player") >= 0) {
            Debug.Log("Init player: " + y + " " + h + " " + x);
        }
        go.transform.localPosition = pos;

        // The idle animation plays only if a MonsterAnimationController, which FinalizeMonster
        // adds, is already present.
        MonsterAnimationController ac = go.GetComponent<MonsterAnimationController>();
        if (ac != null) {
            ac.PlayAnimation("idle", WrapMode.Loop);
        }
        // The rotation is absolute about world up and replaces any earlier rotation.
        Quaternion q = Quaternion.AngleAxis(rotDegrees, new Vector3(0, 1, 0));
        go.transform.rotation = q;

        // Activating and then deactivating registers the monster but leaves it hidden with its
        // updates stopped, until the visibility cull shows it near the player.
        SetActive(gs, wm, true);    // true
        SetActive(gs, wm, false);   // false; signal who cares
    }

    /// <summary>
    /// This bounds the catch-up speed factor in UpdateWorldObject to 0.96 to 1.04.
    /// </summary>
    public virtual float MaxSpeedDelta() {
        return 0.04f;
    }

    /// <summary>
    /// This caps in degrees how far the target heading may deviate from the stub's rotation.
    /// </summary>
    public virtual float MaxAngleDelta() {
        return 3;
    }

    /// <summary>
    /// The aim point for steering is pushed past the stub by this fraction of the stub's
    /// spawn-to-target travel.
    /// </summary>
    public virtual float ExtraDeadReckoningPercent() {
        return 0.1f;
    }

    /// <summary>
    /// Applies one network stub to a monster. The local player's own object moves only when forced,
    /// which always holds during zone generation, by snapping to the stub and activating. Other
    /// objects get a target position (players only), a speed through key percents and a target
    /// heading aimed slightly ahead of the stub. The transform itself is snapped only for a pending
    /// activation, an inactive object or a forced move; otherwise the MovementController moves it.
    /// </summary>
    public override void UpdateWorldObject(GameState gs, IWorldMonster wm, StubWorldObject sw, bool forceMove = false) {

        if (gs == null || wm == null || wm.WorldObject == null || sw == null || gs.zd == null) {
            return;
        }

        if (UnityZoneGenService.GeneratingZone) {
            forceMove = true;
        }
        GameObject go = wm.WorldObject as GameObject;
        if (go == null) {
            return;
        }

        // jump player to stub if forced
        if (go == PlayerObject.Get()) {
            if (!forceMove) {
                return;
            }
            if (sw != null) {
                float h = gs.zd.SampleHeight(sw.X, 0, sw.Z);
                go.transform.localPosition = new Vector3(sw.X, h, sw.Z);
                go.transform.localRotation = Quaternion.AngleAxis(sw.Rot, new Vector3(0, 1, 0));
                SetActive(gs, wm, true);
            }
            return;
        }

        MovementController mo = go.GetComponent<MovementController>();
        if (mo == null) {
            return;
        }

        bool isPlayer = mo.IsAPlayer();
        if (isPlayer) {
            mo.UseTargetPosition = true;
        }
        Vector3 v = go.transform.localPosition;

        // ***** clean up data *****
        // true difference in current and target position
        float xd = sw.X - v.x;
        float zd = sw.Z - v.z;

        // difference in spawn and target
        float sxd = sw.X - sw.StartX;
        float szd = sw.Z - sw.StartZ;

        // difference in spawn and current
        float cxd = v.x - sw.StartX;
        float czd = v.z - sw.StartZ;

        // end point
        // extra length
        const int MaxLength = 100;
        // This extrapolates far along the spawn-to-target direction: with StartX 0, X 2 and
        // MaxLength 100, destX is 200.
        float destX = sw.StartX + (sw.X - sw.StartX) * MaxLength;
        float destZ = sw.StartZ + (sw.Z - sw.StartZ) * MaxLength;

        // d to end point
        float dtedx = destX - v.x;
        float dtedz = destZ - v.z;

        // d end to target dest - should be decreasing
        float dted2x = destX - sw.X;
        float dted2z = destZ - sw.Z;

        // ***** update controller *****
        if (mo != null && mo.UseTargetPosition) {
            mo.TargetX = sw.X;
            mo.TargetZ = sw.Z;
            mo.StartX = v.x;
            mo.StartZ = v.z;
        }
        // so, the closer you get to the destination the faster you have to
        // go
        float dist = Mathf.Sqrt(xd * xd + zd * zd);
        float maxDist = Mathf.Sqrt(sxd * sxd + szd * szd);
        float distSpawn = Mathf.Sqrt(cxd * cxd + czd * czd);
        float distToEnd = Mathf.Sqrt(dtedx * dtedx + dtedz * dtedz);
        float dist2ToEnd = Mathf.Sqrt(dted2x * dted2x + dted2z * dted2z);

        if (isPlayer) {
            sw.Speed = sw.Speed * 1.0f;
        }
        float speed = sw.Speed;

        // adjust speed if needs to catch up
        if (isPlayer && maxDist > 0 && distToEnd > dist2ToEnd) {
            float maxDelta = MaxSpeedDelta();
            float adjPct = MathUtils.Clamp(1f - maxDelta, dist / maxDist, 1f + maxDelta);
            if (adjPct > 1) {
                adjPct -= (adjPct - 1) / 2;     // lessen effect
            }
            speed *= adjPct;
        }

        // set speed
        if (sw.Speed > 0.001f) {
            mo.SetKeyPercent(119, speed);
            mo.SetKeyPercent(115, 0);
            mo.LastSpeed = speed;
        }
        else if (sw.Speed < -0.001f) {
            mo.SetKeyPercent(115, -speed);
            mo.SetKeyPercent(119, 0);
            mo.LastSpeed = speed;
        }
        else {
            mo.DelaySetSpeedToZero();
            mo.LastSpeed = 0;
        }

        // deal with heading differences
        float rot2 = sw.Rot;
        float currYRot = go.transform.eulerAngles.y;

        // use the incoming target rotation unless the distance is large
        // if the distance is large, then use another target point to
        // rotate to, based on current and target positions
        if (dist > 0.1f) {

            // limit amount of change
            float maxChange = MaxAngleDelta();

            // extra deadreckoning
            float extraTestPct = ExtraDeadReckoningPercent();
            // The aim point lies 10% of the spawn-to-stub travel beyond the stub (StartX 0 and X
            // 10 give 11). The heading toward it is atan2(dx, dz) in degrees, so 0 points along
            // +z.
            float xx = sw.X + (sw.X - sw.StartX) * extraTestPct;
            float zz = sw.Z + (sw.Z - sw.StartZ) * extraTestPct;
            float xdd = xx - v.x;
            float zdd = zz - v.z;

            rot2 = Mathf.Rad2Deg * Mathf.Atan2(xdd, zdd);
            float diffRot = rot2 - sw.Rot;
            // rot2 is unwrapped into the 180 degree window around sw.Rot and then clamped to
            // MaxAngleDelta. For example, sw.Rot 350 and a raw 5 become 365, which is clamped to
            // 353.
            while (rot2 - sw.Rot > 180) {
                rot2 -= 360;
            }
            while (sw.Rot - rot2 > 180) {
                rot2 += 360;
            }
            if (rot2 > sw.Rot + maxChange) {
                rot2 = sw.Rot + maxChange;
            }
            if (rot2 < sw.Rot - maxChange) {
                rot2 = sw.Rot - maxChange;
            }
        }

        // While key 115 is active, the computed heading is dropped and the stub rotation is used
        // as is.
        if (mo.GetKeyPercent(115) > 0) {
            rot2 = sw.Rot;
            Vector3 wagPt = new Vector3(sw.X, go.transform.localPosition.y, sw.Z);
        }

        // The controller turns toward TargetAngle itself; the transform is not rotated here.
        mo.MoveToTargetAngle = true;
        mo.TargetAngle = rot2;

        // adjust rotations
        if (forceMove) {
            rot2 = sw.Rot;
        }
        else {
            rot2 = currYRot;
        }

        float y = v.y;
        UnityWorldMonster umon = wm as UnityWorldMonster;
        // Snapping replaces y with the sampled terrain height. A pending activation is performed
        // once and then cleared, so later updates leave positioning to the controller.
        if (umon.NeedToActivate || !go.activeSelf || forceMove) {
            y = gs.zd.SampleHeight(sw.X, 0, sw.Z);
            if (umon.NeedToActivate) {
                SetActive(gs, wm, true);
            }
            umon.NeedToActivate = false;		// activate only once
            go.transform.localPosition = new Vector3(sw.X, y, sw.Z);	// snap to position
        }
    }

    /// <summary>
    /// Uses a square range test on x and z (100 units by default, two thirds of that on mobile) and
    /// is skipped during zone generation. Hidden monsters inside the range are only flagged, to be
    /// shown by their next UpdateWorldObject. Visible ones outside are deactivated at once. Only
    /// flags count toward maxChanges (at least 1), and once that cap is reached the loop stops, so
    /// the remaining monsters wait for a later call.
    /// </summary>
    public override void CullVisibilityNear(GameState gs, float cx, float cz, float cullDistance = 100, int maxChanges = 10) {

        if (UnityZoneGenService.GeneratingZone) {
            return;
        }
        if (gs.IsMobile()) {
            cullDistance *= 0.66f;
        }

        IDictionary<string, IWorldMonster> monsters = GetMonsters(gs);
        if (monsters == null) {
            return;
        }

        int changeCount = 0;
        if (maxChanges < 1) {
            maxChanges = 1;
        }

        GameObject go = null;
        foreach (IWorldMonster wm in monsters.Values) {
            go = wm.WorldObject as GameObject;
            if (go == null) {
                continue;
            }
            Vector3 pos = go.transform.localPosition;
            if (Math.Abs(cx - pos.x) <= cullDistance &&
                Math.Abs(cz - pos.z) <= cullDistance) {
                // set to visible
                UnityWorldMonster wm2 = wm as UnityWorldMonster;
                // Monsters that are already flagged are not counted again, so repeated calls do
                // not use up the cap on them.
                if (wm2 != null && !wm2.NeedToActivate && wm2.gameObject != null && !wm2.gameObject.activeSelf) {
                    wm2.NeedToActivate = true;
                    changeCount++;
                }
            }
            else if (go.activeSelf) {
                // set to invisible
                SetActive(gs, wm, false);
            }
            if (changeCount >= maxChanges) {
                break;
            }
        }
    }
    #endregion
}
