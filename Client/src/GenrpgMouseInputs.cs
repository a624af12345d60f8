using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using UnityEngine;

/// <summary>
/// Project-specific mouse input; it is swapped in for RpgMouseInputs during client setup.
/// A fresh left click on a monster (a child of MonsterRoot other than the player) casts the
/// first spell of the game data at it, unless a screen is open; a cast the spell service refuses
/// is told in the log.
/// </summary>
public class GenrpgMouseInputs : RpgMouseInputs
{
	public override bool CheckSwitchPlayerObject()
	{
		if (UnityZoneGenService.GeneratingZone || !button0 || mouseWasDown)
		{
			return false;
		}
		// As with the keys, a screen open takes the mouse.
		IScreenService ss = gs.fact.GetInstance<IScreenService>();
		IList<object> shown = ss != null ? ss.GetShownScreens(gs) : null;
		if (shown != null && shown.Count > 0)
		{
			return false;
		}
		if (cam == null)
		{
			cam = ObjScreenUtils.GetCamera("Main");
			if (cam == null) { return false; }
		}
		RaycastHit hit;
		if (!Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 1000))
		{
			return false;
		}
		GameObject go = hit.collider.gameObject;
		if (go == null || go == player || !go.activeSelf || go.transform.parent == null || go.transform.parent.name != "MonsterRoot")
		{
			return false;
		}
		UnityWorldMonster wm = go.GetComponent<UnityWorldMonster>();
		RpgGameData data = gs.data as RpgGameData;
		if (wm == null || wm.DataObject == null || data == null || data.Spells == null || data.Spells.Count < 1)
		{
			return false;
		}
		ISpellService spells = gs.fact.GetInstance<ISpellService>();
		Result res = spells.CastSpell(gs, data.Spells[0].Id, wm.DataObject.Id, player.transform.eulerAngles.y);
		if (res != null && !res.Ok)
		{
			gs.Message(res.Msg);
		}
		return false;
	}
}
