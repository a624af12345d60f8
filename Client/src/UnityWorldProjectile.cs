/*
 * Drives a projectile's GameObject on the client. Each physics tick it steps forward along its
 * yaw, follows the terrain within a slope limit and stays above water. The projectile service
 * destroys it once its delete time passes. StartUpdates starts that timer, and StopUpdates cancels
 * it and clears the record of targets already hit. Position and yaw accessors work through
 * WorldObject.
 */
using Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Services;
using Domain.Rpg;

public class UnityWorldProjectile : BaseBehaviour, IWorldProjectile
{
    public static int LocalCount = 0;
    public int LocalId = 0;

    /// <summary>
    /// Each new instance takes the next number from the static counter, so LocalId starts at 1 and
    /// increases in creation order.
    /// </summary>
    public UnityWorldProjectile() { LocalId = ++LocalCount; }

    // List of ids of targets this hit and are allowed to hit them again
    private IList<string> _targetsHit = new List<String>();

    // The data object this is pointing at
    // Also contains the server defined position.
    public IProjectile DataObject { get; set; }
    public object WorldObject { get; set; }
    public string ArtUrl { get; set; }
    public DateTime LastUpdateTime { get; set; }
    public ProjectileGenData GenData { get; set; }

    public float ArtScale = 1.0f;
    public float GetScale() { return ArtScale; }

    public Vector3 MoveDir { get; set; }
    public Quaternion RotDir { get; set; }
    public float Speed { get; set; }
    public float Elevation { get; set; }
    public float Rot { get; set; }

    /// <summary>
    /// Empty or null ids count as not hit. AddTargetHit ignores them and duplicates, so each id is
    /// stored once.
    /// </summary>
    public bool HaveHitTarget(string mid)
    {
        if (string.IsNullOrEmpty(mid)) { return false; }
        if (_targetsHit == null || !_targetsHit.Contains(mid)) { return false; }
        return true;
    }

    public void AddTargetHit(string mid)
    {
        if (string.IsNullOrEmpty(mid)) { return; }
        if (_targetsHit.Contains(mid)) { return; }
        _targetsHit.Add(mid);
    }


    /************** Lifecycle calls **************/
    public void StartUpdates(GameState gsIn)
    {
        StartCoroutine(DeleteTimer());
    }
    public void StopUpdates(GameState gsIn)
    {
        _targetsHit = new List<String>();
        StopAllCoroutines();
    }
    /************** End Lifecycle calls **************/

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

    public IEnumerator DeleteTimer()
    {
        float timeDiff = 0f;
        if (DataObject != null)
        {
            // Seconds until the server's DeleteTime in UTC. A null DataObject or a time already
            // past leads to a one-frame wait before destruction.
            timeDiff = (float)(DataObject.DeleteTime - DateTime.UtcNow).TotalSeconds;
        }

        if (timeDiff > 0f)
        {
            yield return new WaitForSeconds(timeDiff);
        }
        else
        {
            yield return 1;
        }
        if (gs.fact != null)
        {
            IProjectileService pserv = gs.fact.GetInstance<IProjectileService>();
            pserv.Destroy(gs, this);
        }
    }

    void FixedUpdate()
    {
        GameObject go = WorldObject as GameObject;
        if (go == null) { return; }

        CharacterController controller = go.GetComponent<CharacterController>();

        if (Speed != 0)
        {

            // Rot is yaw in degrees; X uses cos and Z uses minus sin, so Rot 0 moves along +X and
            // Rot 90 along -Z.
            float cosx = (float)(Math.Cos(Rot * Math.PI / 180));
            float siny = (float)(Math.Sin(Rot * Math.PI / 180));
            float amount = Speed * Time.deltaTime;
            float amountX = cosx * amount;
            float amountZ = -siny * amount;
            Vector3 pos = go.transform.localPosition;
            float multiplier = 2f;
            // newPos samples the terrain twice as far ahead as the actual step, so height follows
            // the ground slightly ahead of the projectile.
            Vector3 newPos = new Vector3(pos.x + amountX * multiplier, pos.y, pos.z + amountZ * multiplier);
            float height = 0f;
            if (DataObject != null)
            {
                float zoneHeight = gs.zd.SampleHeight(newPos.x, newPos.y, newPos.z);
                float slopeFactor = 0.7f;
                // Vertical change is the terrain height minus the projectile's base height (pos.y
                // - Elevation), clamped to ±0.7×Elevation per step; e.g. Elevation 2 allows at
                // most 1.4 up or down per step.
                height = MathUtils.Clamp(-Elevation * slopeFactor, zoneHeight - (pos.y - Elevation), Elevation * slopeFactor);
            }
            float waterHeight = gs.zd.WaterHeight + 0.0005f;
            // If the move would end below water level plus 0.0005, height is raised so the
            // projectile ends just above the water.
            if (pos.y + height < waterHeight)
            {
                height = waterHeight - pos.y;
            }
            Vector3 move = new Vector3(amountX, height, amountZ);
            // A CharacterController, if present, applies the move with collision; otherwise the
            // transform is shifted directly.
            if (controller != null)
            {
                controller.Move(move);
            }
            else
            {
                go.transform.localPosition += move;
            }
        }
    }
}
