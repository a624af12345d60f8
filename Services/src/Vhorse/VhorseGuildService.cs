using System.Collections.Generic;
using System.Linq;

using Common;
using Domain;
using Domain.Vhorse;
using Domain.Guilds;

namespace Services.Vhorse
{
	/// <summary>
	/// Clubs here hold animals as well as people, and an animal's membership also makes its owner
	/// count as a member.
	/// </summary>
	public class VhorseGuildService : Services.Guilds.GuildService
	{		
		// Override to update the right kind of data
		public override void UpdateOldApplicationData(GuildApplication oldApp, GuildApplication newApp)
		{
			// The base copies the shared fields first, and this override adds only the animal id
			// on top.
			base.UpdateOldApplicationData (oldApp, newApp);
			
			// Try to cast to vhorse classes
			VhorseGuildApplication oldApp2 = oldApp as VhorseGuildApplication;
			VhorseGuildApplication newApp2 = newApp as VhorseGuildApplication;
			// If either side is a plain application there is no animal id to carry over, so only
			// the base fields change.
			if(oldApp2 != null && newApp2 != null)
			{				
			    oldApp2.AnimalId = newApp2.AnimalId;
			}
		}
		
		/// <summary>
		/// Admits an animal that applied to a horse-ranch club, and then deletes its application so
		/// it cannot be admitted twice.
		/// </summary>
		public Result AdmitGuildAnimalComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm)) return Params.Failure(gs, comm);
			
			// Unlike the remove command, this does not check ds for null, so a data service of
			// another type fails on the next call.
			VhorseGuildDataService ds = gs.fact.GetInstance<IGuildDataService>() as VhorseGuildDataService;
			long guildId = comm.GetLong("guildid");
			long animalId = comm.GetLong("animalid");
			
			// Load the guild
			Guild g = ds.LoadGuild(gs, guildId);
			if(g == null)
			{
				return new Result("That guild doesn't exist!", false);
			}
			
			// Check
			if(g.GuildTypeId != (int)GuildType.HorseRanch)
			{
				return new Result("This is not the correct kind of guild to add animals!", false);
			}
			
			// Make sure the character has permission to add animals
			if(!CanPerformAction(gs, gs.user.DatabaseId, guildId, (int)GuildMemberAction.DealGuildResources))
			{
				return new Result("You can't add people to this guild!", false);
			}
			
			// Make sure this animal is in the list
			VhorseGuildApplication ga = ds.GetGuildAnimalApplication(gs, guildId, animalId);
			if(ga == null)
			{
				return new Result("This animal didn't apply to this guild.", false);
			}
			
			// Make sure the animal was not already added
			VhorseGuildAnimal existing = ds.GetGuildAnimal(gs, guildId, animalId);
			if(existing != null)
			{
				return new Result("This animal is already in this guild.", false);
			}
			
			// Add this animal
			VhorseGuildAnimal va = ds.NewAnimal();
			va.AnimalId = animalId;
			va.GuildId = guildId;
			// New members start at the Unknown tier.
			va.Tier = (int)VhorseGuildAnimalTier.Unknown;
			// The application is deleted only after the save succeeds, so a failed save leaves it
			// pending for a retry.
			if(ds.SaveGuildAnimal(gs, va))
			{
				// Remove the application
				ds.DeleteGuildApplication(gs, ga);
				return new Result("Animal added.", true);
			}
			else
			{
				return new Result("Failed to add new animal.", false);
			}
		}

		/// <summary>
		/// Removal is allowed for the animal's owner, or for a member with the AcceptApplications
		/// permission in this club.
		/// </summary>
		public Result RemoveGuildAnimalComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm)) 
			{
				return Params.Failure(gs, comm);
			}
			
			VhorseGuildDataService ds = gs.fact.GetInstance<IGuildDataService>() as VhorseGuildDataService;
			if(ds == null) 
			{
				return new Result("Internal database setup error", false);
			}
			
			long guildId = comm.GetLong("guildid");
			long animalId = comm.GetLong("animalid");

			// Get the animal
			IAnimalDataService adata = gs.fact.GetInstance<IAnimalDataService>();
			// The animal is loaded first because the permission check needs its owner.
			Animal a = adata.LoadSimple(gs, animalId);
			if(a == null)
			{
				return new Result("This animal doesn't exist!", false);
			}
			
			// Check to make sure the character has permission
			if(a.OwnerId != gs.user.DatabaseId && !CanPerformAction(gs, gs.user.DatabaseId, guildId, (int)GuildMemberAction.AcceptApplications))
			{
				return new Result("You can't remove animals from this guild.", false);
			}
			
			// Make sure this animal is in the list
			VhorseGuildAnimal va = ds.GetGuildAnimal(gs, guildId, animalId);
			if(va == null)
			{
				return new Result("This animal isn't in the guild.", false);
			}

			// Remove this animal
			if(ds.DeleteGuildAnimal(gs, va))
			{
				return new Result("Animal removed", true);
			}
			else
			{
				return new Result("Failed to remove animal", false);
			}
		}

		public Result GetAnimalGuildsComm(GameState gs, Command comm)
		{
			// A null or empty result from the data service is passed through as Data unchanged.
			if(Params.Bad(gs, comm)) return Params.Failure(gs, comm);
			
			IVhorseGuildDataService ds = gs.fact.GetInstance<IGuildDataService>() as IVhorseGuildDataService;
			
			return new Result(){Ok = true, Data = ds.GetAnimalGuilds(gs, comm.GetLong("animalid"))};
		}

		/// <summary>
		/// Joins the user's own clubs with clubs reached through their animals, keeping the first
		/// entry for each guild id.
		/// </summary>
		public override Result GetUserGuildsComm (GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm)) return Params.Failure(gs, comm);
			
			
			IVhorseGuildDataService ds = gs.fact.GetInstance<IGuildDataService>() as IVhorseGuildDataService;
			long userId = comm.GetLong("userid");

			// Get normal guilds
			IList<Guild> guilds = ds.GetUserGuilds(gs, userId);
			
			// Get guilds the user got by application
			IList<Guild> appGuilds = ds.GetUserAnimalGuilds(gs, userId);
			
			// Put them all together
			if(guilds == null) guilds = new List<Guild>();
			// Either list may come back null, and is treated as empty.
			if(appGuilds == null) appGuilds = new List<Guild>();
			List<Guild> allGuilds = new List<Guild>(guilds);
			// Duplicates are checked only against the direct list, so this stays O(n*m) in the two
			// list sizes.
			foreach(Guild ug in appGuilds)
			{
				bool found = false;
				foreach(Guild g in guilds)
				{
					if(ug.Id == g.Id)
					{
						found = true;
						break;
					}
				}
				
				if(!found)
				{
					allGuilds.Add(ug);
				}
			}			
		
			return new Result(){Ok = true, Data = allGuilds};
		}
		
		// Override to check for animal guilds too		
		public override bool IsGuildMember(GameState gs, FullGuild guild)
		{
			// Direct membership wins, and the animal checks below run only for users who are not
			// direct members.
			if(base.IsGuildMember(gs, guild)) return true;
			
			if(gs == null || gs.user == null) return false;
			
			// Cast to the right kind
			VhorseFullGuild derived = guild as VhorseFullGuild;
			if(derived == null) return false;
			
			// See if this is the animal guild
			if(derived.Data.GuildTypeId == (int)GuildType.Normal)
			{
				return false;
			}
			
            if (derived.Animals == null)
            {
                return false;
            }

			// fullAnimals is the client-side list of owned animals, so before that list is loaded
			// no animal can grant membership.
			if(gs.fullAnimals == null)
			{
				return false;
			}

			// See if any of the owned animals are part of this guild
			for(int i=0;i<gs.fullAnimals.Count;i++)
			{
		        for (int j = 0; j < derived.Animals.Count; j++)
   		        {
                        if(gs.fullAnimals[i].Data != null && gs.fullAnimals[i].Data.Id == derived.Animals[j].AnimalId)
                        {
                                return true;
                        }
   		        }
			}
			
			// Can't find this animal or none of the owned animals was part of this guild
			return false;
		}
	}
}
