/*
 * Updates the zone title shown for the player: entering this trigger shows the assigned Location's
 * name, and leaving restores the current zone's name. SetZoneTitle acts only when the collider
 * carries a UnityWorldMonster whose data is an RpgCharacter and the zone service is a
 * UnityZoneService.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;

public class LocationTrigger : BaseBehaviour
{
    public Location loc;

    private void OnTriggerEnter(Collider other)
    {
        if (loc != null)
        {
            SetZoneTitle(other, loc.Name);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (gs.zone != null)
        {
            SetZoneTitle(other, gs.zone.Name);
        }
    }

    private void SetZoneTitle(Collider other, string name)
    {
        if (other == null || other.gameObject == null) { return; }

        UnityWorldMonster mob = other.gameObject.GetComponent<UnityWorldMonster>();
        if (mob == null) { return; }
        RpgCharacter player = mob.DataObject as RpgCharacter;
        if (player == null) { return; }

        if (gs.fact == null || gs.zone == null) { return; }

        UnityZoneService uzs = gs.fact.GetInstance<IZoneService>() as UnityZoneService;
        if (uzs != null)
        {
            uzs.SetZoneTitle(gs, name);
        }
    }
}
