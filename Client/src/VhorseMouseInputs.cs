/*
 * Turns left-clicks into monster clicks and never switches the player object. On a new press, it
 * casts a ray from the main camera up to 1000 units. When the hit is an active object other than
 * the player, parented directly under "MonsterRoot", it calls that object's
 * UnityWorldMonster.OnClick. The method returns false except when no main camera can be found, in
 * which case it returns true.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services;

public class VhorseMouseInputs : RpgMouseInputs {
    public override bool CheckSwitchPlayerObject() {
        if (UnityZoneGenService.GeneratingZone) {
            return false;
        }
        //We never switch with these, just read clicks
        button1 = false;
        // Acts only on the press edge, when button0 is set and mouseWasDown is not, so holding the
        // button triggers one click.
        if (button0 && !mouseWasDown) {
            if (cam == null) {
                cam = ObjScreenUtils.GetCamera("Main");
                if (cam == null) { return true; }
            }
            var hit = new RaycastHit();
            var ray = cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1000)) {
                var go = hit.collider.gameObject;
                if ((go != null) && (go != player) && go.activeSelf && (go.transform.parent != null) && (go.transform.parent.name == "MonsterRoot")) {
                    var wc = go.GetComponent<UnityWorldMonster>();
                    if (wc != null) {
                        wc.OnClick();
                    }
                }
            }
        }
        return false;
    }
}
