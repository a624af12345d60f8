/*
 * When shown, gives the current RpgCharacter a default world, zone and entrance where these are
 * unset or out of range. It then asks the world service to move the client into that zone.
 */
using UnityEngine;
using System;

using Domain;
using Domain.Rpg;
using Services;


public class RpgNewGameScreenHandler : ScreenHandler
{
	#region data
	public string MatchData = string.Empty;
	#endregion

	#region implementation

	public override string GetScreenName()
	{
		return "NewGame";
	}

	public override void ShowData(object obj = null)
	{
		RpgGameData data = gs.data as RpgGameData;
		if (data == null) { return; }

		IWorldService ws = gs.fact.GetInstance<IWorldService>();

		RpgCharacter rch = gs.ch as RpgCharacter;
		if (rch == null) { return; }

		// Set default values if not already set
		if (rch.WorldId < 1) { rch.WorldId = 1; }
		// Zone ids above 2000 are replaced with RegularZoneId before the lower-bound check below
		// runs.
		if (rch.ZoneId > 2000) { rch.ZoneId = rch.RegularZoneId; }
		if (rch.ZoneId < 1)
		{
			// An unset zone gets a random id from 0 to 499, because the upper bound of Next is
			// exclusive.
			System.Random r = new System.Random();
			int findId = r.Next(0, 500);
			rch.ZoneId = findId;
		}
		if (string.IsNullOrEmpty(rch.ZoneEntrance)) { rch.ZoneEntrance = "n"; }

		// Figure out the real starting zone
		string justName = string.Empty;
		// obj only feeds the log line; the move itself uses the character's own ids.
		if (obj != null) { justName = obj.ToString(); }
		Debug.Log("Start moving to WZR: " + rch.WorldId + " -- " + rch.ZoneId + " -- " + justName);

		ws.OneMoveClientToZone(gs, rch.WorldId, rch.ZoneId,
			string.Empty, rch.ZoneEntrance,
			null, rch.Id);
	}


	#endregion
}
