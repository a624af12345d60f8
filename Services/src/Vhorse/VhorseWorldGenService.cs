/*
 * Adds two extra zones of type UserTrainingCourse to the world generation list, one at 5000 and
 * one at 10000.
 */
using System.Collections.Generic;

using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse
{
	public class VhorseWorldGenService : Services.Rpg.WorldGenService
	{
		// Add the extra zones
		protected override void AddExtraZonesToZoneGenList (GameState gs, World world, List<ExtraZoneGenData> list, MyRandom worldRand)
		{
			// The zone ids 5000 and 10000 match VhorseWorldService's MarketplaceZoneId and
			// PlayerRanchZoneId, and each zone uses its id for X, Y and seed.
			if(gs == null || world == null || list == null || worldRand == null) return;
			
			// Add a marketplace zone
			list.Add(new ExtraZoneGenData(){X = 5000, Y = 5000, ZoneId = 5000, ExtraSeed = 5000, ZoneTypeId = (int)Domain.Vhorse.VhorseZoneType.UserTrainingCourse});
			
			// Add a player ranch
			list.Add(new ExtraZoneGenData(){X = 10000, Y = 10000, ZoneId = 10000, ExtraSeed = 10000, ZoneTypeId = (int)Domain.Vhorse.VhorseZoneType.UserTrainingCourse});
		}		
	}
}
