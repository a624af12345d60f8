/*
 * Filters the zone generator list before a zone is built: outside the world generation test, zones
 * whose type is not civilized lose their location patch generators. The list is changed in place,
 * and missing state or an unknown zone type leaves it as it is.
 */
using UnityEngine;
using System.Collections;
using Domain;
using Domain.Rpg;
using Services.Rpg;
using System.Collections.Generic;
using Common;
using Services;

public class VhorseUnityZoneGenService : UnityZoneGenService
{
	public VhorseUnityZoneGenService()
	{
	}

	public override void AdjustGenlist(GameState gs, IList<IZoneGenerator> list)
	{
		if (gs == null || gs.zd == null || gs.zone == null || gs.data == null)
		{
			return;
		}

		RpgGameData rgs = gs.data as RpgGameData;

		if (rgs == null)
		{
			return;
		}

		// The zone type comes from the RPG game data by the zone's type id; if it is not found,
		// nothing is removed.
		ZoneType ztype = (ZoneType)rgs.Get<ZoneType>(gs.zone.ZoneTypeId);

		if (ztype == null)
		{
			return;
		}


		if (!WorldGenTest)
		{
		
			if (!ztype.IsCivilized)
			{
			
				// Every AddLocationPatchesZoneGen entry is removed, not only the first.
				ListUtils.RemoveElementsOfType<IZoneGenerator, AddLocationPatchesZoneGen>(list);
			}
		}

	}
}
