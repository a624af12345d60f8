using System;
using System.Collections.Generic;

using Common;
using Domain;
using Domain.Vhorse;
using Domain.Rpg;

namespace Services.Vhorse
{
	public class VhorseWorldService : Services.Rpg.WorldService
	{
		// Market place zone
		public const int MarketplaceZoneId = 5000;
		/// <summary>
		/// Must match the ranch zone id of 10000 in VhorseWorldGenService.
		/// </summary>
		public const int PlayerRanchZoneId = 10000;
		
		// Create the actual one
		public override WorldAndZoneData CreateWorldAndZoneData ()
		{
			return new VhorseWorldAndZoneData();
		}

		// Override to add the animals of a visited ranch
		public override Result LoadWorldAndZoneComm(GameState gs, Command comm)
		{
			Result res = base.LoadWorldAndZoneComm (gs, comm);
			
			if(res != null && res.Data != null)
			{
				VhorseWorldAndZoneData wdata = res.Data as VhorseWorldAndZoneData;
				
				// Get the right room id
				long ranchMemberId = 0;
				// A room id such as "Ranch42" gives the owner id 42, and a value that will not
				// parse leaves the id at 0.
				if(wdata != null && !string.IsNullOrEmpty(wdata.RoomId))
				{
					// Strip off the section 'Ranch' if it has it
					string roomId = wdata.RoomId.Replace("Ranch", "");
					
					// Parse
					long.TryParse(roomId, out ranchMemberId);
				}
				
				// Tell the char who to load animals for, if any
				VhorseCharacter me = gs.ch as VhorseCharacter;
				if(me != null)
				{
					// This is always written, so visiting a zone with no ranch id resets it to 0.
					me.VisitingRanchOfThisUserDatabaseId = ranchMemberId;
					me.VisitingRanchOfThisCharId = comm.GetVar("charid");
				}
				
				// Cast
				if(wdata != null && me != null && gs.user != null && 
				   me.VisitingRanchOfThisUserDatabaseId != 0 && me.VisitingRanchOfThisUserDatabaseId != gs.user.DatabaseId &&
				   wdata.ZoneData != null && wdata.ZoneData.Id == PlayerRanchZoneId)
				{
    				IAnimalDataService ads = gs.fact.GetInstance<IAnimalDataService>();
					VhorseCharacterPublicView cpv = ads.LoadViewingChar(gs, me.VisitingRanchOfThisUserDatabaseId, me.VisitingRanchOfThisCharId);
		    	    IList<Animal> ranchAnimals = ads.LoadUserAnimals(gs, me.VisitingRanchOfThisUserDatabaseId, me.VisitingRanchOfThisCharId);
				    if(ranchAnimals != null)
				    {
			        	wdata.VisitingAnimals = new List<Animal>();
						foreach(Animal a in ranchAnimals)
						{
							// Retired animals aren't shown in games
							if(a.HasFlag((int)AnimalFlags.Retired))
							{
								continue;
							}
							
							// Add the public view to the animal
							if(cpv.Data.CurrentRidingAnimalId == a.Id)
							{
								a.PublicView = cpv;
							}
							
							// Add to list
				    	    wdata.VisitingAnimals.Add(a);					
						}
					}				
				}
				else
				{
					// Outside another player's ranch, the appearance is not saved again below.
					return res;
				}
				
				// Cast
				VhorseCharacter ch = gs.ch as VhorseCharacter;
				
				// Check we have a character
				if(ch != null)
				{
					// Re-save the character appearance in this zone
					VhorseCharacterService cs = gs.fact.GetInstance<VhorseCharacterService>();
					if(cs != null)
					{
						// The character's zone is set before saving, so others see it in the ranch
						// being visited.
						ch.ZoneId = wdata.ZoneData.Id;
					    gs.ch = ch;
						cs.SaveCharacterAppearance(gs);
					}
				}
			}
			
			return res;
		}
	}
}
