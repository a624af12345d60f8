/*
 * Sends the player to a neighbouring zone when their character enters an exit trigger. The exit
 * wall is the trigger object's name with the zone's exit suffix removed, matched against the
 * current zone's exits. On a match, the player is moved to the origin and all screens are removed.
 * The world service then moves the client to the target zone, passing the opposite wall.
 */
using UnityEngine;
using System;
using Domain;
using Domain.Rpg;

public class ZoneExitTrigger : BaseBehaviour
{
    /// <summary>
    /// Shared by all exit triggers. A hit is rejected only while this time is later than now. It is
    /// stamped before the player check, so any qualifying collider updates it.
    /// </summary>
    private static DateTime LastHitTime = DateTime.UtcNow;

    private void OnTriggerEnter(Collider other)
    {
        if (UnityZoneGenService.GeneratingZone
            || gs.world == null || gs.zone == null || gs.zd == null)
        {
            return;
        }

        if (LastHitTime > DateTime.UtcNow.AddSeconds(0))
        {
            return;
        }
        LastHitTime = DateTime.UtcNow;

        if (other == null) { return; }
        GameObject exitGo = transform.gameObject;
        if (exitGo == null || exitGo.name == null) { return; }
        string exitWall = exitGo.name.Replace(gs.zd.ExitTriggerSuffix, string.Empty);
        GameObject hitGo = other.gameObject;
        if (hitGo == null) { return; }
        if (hitGo.name == null) { return; }

        IWorldMonster mob = hitGo.GetComponent<UnityWorldMonster>();
        if (mob == null) { return; }

        if (mob.WorldObject as GameObject != PlayerObject.Get())
        {
            // Not the player
            return;
        }

        if (gs.fact == null || gs.zone == null ||
            gs.zone.ZoneExits == null || gs.world == null) { return; }

        ZoneExit zonex = null;
        for (int i = 0; i < gs.zone.ZoneExits.Count; i++)
        {
            ZoneExit curr = gs.zone.ZoneExits[i];
            if (curr.ExitWall == exitWall)
            {
                zonex = curr;
                break;
            }
        }
        if (zonex == null) { return; }

        GameObject worldObj = mob.WorldObject as GameObject;
        if (worldObj != null)
        {
            worldObj.transform.localPosition = Vector3.zero;
        }

        if (gs != null && gs.fact != null)
        {
            IScreenService service = gs.fact.GetInstance<IScreenService>();
            service.RemoveAllScreens(gs, true, false, string.Empty);
        }

        IWorldService wServ = gs.fact.GetInstance<IWorldService>();
        wServ.OneMoveClientToZone(gs, gs.world.Id, zonex.ToZoneId, string.Empty, zonex.GetOppExitWall(), string.Empty, string.Empty);
    }
}
