/*
 * Binds a monster's data object to its GameObject and handles fading, naming, projectile hits and
 * animation requests for it. StartUpdates and StopUpdates only set a target alpha. Each frame,
 * InnerUpdate moves the current alpha toward that target and writes it into every renderer's
 * material color. Once a mob has faded fully out, it is parented under a MonsterPool object, moved
 * far below the world and deactivated. Projectile hits are filtered by self, faction and monster
 * type before a ProjectileHitMonster command goes to the server. Animation calls are passed to a
 * MonsterAnimationController on the same object.
 */
using Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Services;
using Domain.Rpg;

public class UnityWorldMonster : BaseBehaviour, IWorldMonster
{
    public IMonster DataObject { get; set; }
    public object WorldObject { get; set; }
    public string ArtUrl { get; set; }
    public DateTime LastUpdateTime { get; set; }
    public bool NeedToActivate { get; set; }
    public MonsterGenData GenData { get; set; }

    /// <summary>
    /// When set, InnerUpdate returns at once, so no fading or pooling happens.
    /// </summary>
    public bool ShownInUI = false;

    public float ArtScale = 1.0f;
    public float GetScale() { return ArtScale; }

    // Values for fading in and out
    public const float TargetAlphaTime = 0.5f;
    // The intended alpha for this model, if static this will always be 1f
    public float TargetAlpha { get; set; }
    // The actual alpha at any point in time
    public float CurrAlpha { get; set; }

    // Start updating this mob
    public void StartUpdates(GameState gsIn)
    {
        TargetAlpha = 1f;
    }

    // Stop updating this mob
    public void StopUpdates(GameState gsIn)
    {
        TargetAlpha = 0f;
    }

    // They start partly transparent, and then fade in
    private void Start()
    {
        // TargetAlphaTime is 0.5, so the mob begins at half opacity. Until StartUpdates sets
        // TargetAlpha to 1, TargetAlpha stays 0 and the mob fades out instead.
        CurrAlpha = TargetAlphaTime;
    }

    // Called when player clicks on monster
    public virtual void OnClick()
    {
    }

    private void Update()
    {
        InnerUpdate();
    }

    protected virtual void InnerUpdate()
    {
        if (ShownInUI) { return; }
        // Are we fading in/out?
        if (CurrAlpha != TargetAlpha)
        {
            // Each step is deltaTime / 0.5, so a full 0-to-1 fade takes half a second; e.g. at 60
            // fps each frame moves alpha by about 0.033.
            if (CurrAlpha < TargetAlpha)
            {
                // Update the alpha to fade in
                CurrAlpha += Time.deltaTime / UnityWorldMonster.TargetAlphaTime;
            }
            else if (CurrAlpha > TargetAlpha)
            {
                // update the alpha to fade out
                CurrAlpha -= Time.deltaTime / UnityWorldMonster.TargetAlphaTime;
            }
            // Clamp it
            CurrAlpha = MathUtils.Clamp(0, CurrAlpha, 1);
            // Renderers are gathered once, on the first frame that needs a fade, and reused
            // afterward, so renderers added later are not included.
            if (rends == null && gameObject != null)
            {
                rends = GameObjectUtils.GetComponents<Renderer>(gameObject);
            }
            if (rends != null)
            {
                for (int i = 0; i < rends.Count; i++)
                {
                    Renderer rend = rends[i];
                    if (rend.material == null) { continue; }
                    // Only materials with a _Color property get the alpha; their RGB is kept.
                    if (rend.material.HasProperty("_Color"))
                    {
                        Color color = rend.material.color;
                        rend.material.color = new Color(color.r,
                            color.g, color.b, CurrAlpha);
                    }
                }
            }
            // When fully faded out, the mob is parented under the pool and the pool itself is
            // deactivated. The mob is then moved to y -100000 and deactivated, even when no pool
            // exists.
            if (TargetAlpha == 0f && CurrAlpha <= 0f)
            {
                // Fully faded out, so park it and disable it.
                GameObject mob = transform.gameObject;
                GameObject pool = GameObjectUtils.FindSingleton("MonsterPool");
                if (pool != null)
                {
                    mob.transform.parent = pool.transform;
                    pool.SetActive(false);
                }
                Vector3 pos = mob.transform.localPosition;
                mob.transform.localPosition = new Vector3(pos.x, -100000, pos.z);
                mob.SetActive(false);
            }
        }
    }

    IList<Renderer> rends;

    /// <summary>
    /// Falls back in order: the data object's own name, then the MonsterType name looked up by
    /// MonsterTypeId in RpgGameData, then the literal "Monster" when any step is missing.
    /// </summary>
    public string GetName(GameState gs)
    {
        if (DataObject == null) { return "Monster"; }
        if (!string.IsNullOrEmpty(DataObject.Name)) { return DataObject.Name; }

        if (gs == null) { return "Monster"; }
        RpgGameData data = gs.data as RpgGameData;
        if (data == null) { return "Monster"; }
        MonsterType mType = data.Get<MonsterType>(DataObject.MonsterTypeId);
        if (mType == null) { return "Monster"; }
        return mType.Name;
    }

    public MyPointF GetPos()
    {
        GameObject go = WorldObject as GameObject;
        if (go == null) { return null; }
        Vector3 vec = go.transform.localPosition;
        return new MyPointF(vec.x, vec.y, vec.z);
    }

    public void SetPos(MyPointF pos)
    {
        if (pos == null) { return; }
        GameObject go = WorldObject as GameObject;
        if (go == null) { return; }
        go.transform.localPosition = new Vector3(pos.X, pos.Y, pos.Z);
    }

    public float GetRot()
    {
        GameObject go = WorldObject as GameObject;
        if (go == null) { return 0f; }
        return go.transform.localEulerAngles.y;
    }

    public void SetRot(float rot)
    {
        GameObject go = WorldObject as GameObject;
        if (go == null) { return; }
        go.transform.eulerAngles = new Vector3(0f, rot, 0);
    }

    public void OnTriggerEnter(Collider other)
    {
        GameObject go = WorldObject as GameObject;
        if (go == null) { return; }

        IMonster mob = DataObject;
        if (mob == null) { return; }

        if (other == null) { return; }

        GameObject projhit = other.gameObject;
        if (projhit == null) { return; }
        UnityWorldProjectile uproj = projhit.GetComponent<UnityWorldProjectile>();
        if (uproj == null) { return; }
        IProjectile proj = uproj.DataObject;
        if (proj == null) { return; }

        if (proj.NumTargetsLeft < 1) { return; }

        IWorldMonster hitter = proj.Attacker;
        if (hitter == null) { return; }
        IMonster mobHit = hitter.DataObject;

        // Collisions between the projectile and this mob are turned off before the faction and
        // type checks, so the pair stops colliding even when the hit is rejected below.
        GameObjectUtils.IgnoreCollisions(projhit, go);

        if (mobHit == null) { return; }
        // A mob never hits itself.
        if (mobHit.Id == mob.Id) { return; }
        // Faction matches count only when the attacker's FactionId is positive; e.g. two mobs with
        // faction 0 can still hit each other.
        if (mobHit.FactionId > 0 && mob.FactionId == mobHit.FactionId)
        {
            // Same faction, so no damage.
            return;
        }
        if (mobHit.MonsterTypeId > 0 && mobHit.MonsterTypeId == mob.MonsterTypeId)
        {
            // If monster types match, don't let them hit each other
            // This is with the intent of having different factions of similar mob types
            // not hit each other.
            return;
        }

        // Send the hit to the server for registration
        {
            Command cmd = new Command { Name = "ProjectileHitMonster" };
            cmd.SetVar("projectileid", proj.Id);
            cmd.SetVar("monsterid", mob.Id);
            RealtimeClient.SendCommand(cmd);
        }
        // Get rid of projectile on client side
        proj.NumTargetsLeft -= 1;
        // Each registered hit uses up one target; at zero the projectile is destroyed on the
        // client right away.
        if (proj.NumTargetsLeft < 1)
        {
            IProjectileService pserv = gs.fact.GetInstance<IProjectileService>();
            pserv.Destroy(gs, uproj);
        }
    }

    public void PlayAnimation(GameState gs, string animation, string wrapMode = "Once",
        float animSpeed = 1.0f, string prereqAnim = "",
        bool forceOnClient = false)
    {
        if (mac == null && gameObject != null)
        {
            mac = gameObject.GetComponent<MonsterAnimationController>();
        }
        if (mac == null) { return; }
        // Any wrapMode other than the exact string "Loop" plays once.
        WrapMode wrap = WrapMode.Once;
        if (wrapMode == "Loop")
        {
            wrap = WrapMode.Loop;
        }
        mac.PlayAnimation(animation, wrap, animSpeed, prereqAnim);
    }

    private MonsterAnimationController mac;
}
