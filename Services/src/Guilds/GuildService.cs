/*
 * Handles the game's guild commands: creating and showing guilds, applications and membership,
 * rank changes, the guild vault, and editing guild info and tiers. Each command method checks its
 * GameState and Command through Params, resolves an IGuildDataService (and a CurrencyService when
 * money moves) from gs.fact, and returns a Result. Permissions go through CanPerformAction, which
 * loads the caller's member row and tier and tests one bit of that tier's Flags. Tier numbers run
 * downward in rank, so tier 1 is the top and larger numbers are lower ranks. CreateGuildComm
 * relies on CreateGuild having saved the guild and charged its cost before it seeds five tiers and
 * the creator's membership.
 */
using System;
using System.Collections.Generic;
using Domain;
using System.Collections;
using System.Linq;

using Domain.Guilds;
using Common;

namespace Services.Guilds
{
	public class GuildService : IService
	{
		/// <summary>
		/// Settings key read by GetGuildStartCost; the text stored under it is parsed as an int
		/// cost.
		/// </summary>
		public const string GuildStartCost = "GuildStartCost";

		/// <summary>
		/// Returns the data service's search result as Data with Ok set, whatever that result
		/// holds.
		/// </summary>
		public Result SearchGuildsComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm))
				return Params.Failure(gs, comm);
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			return new Result()
			{
				Ok = true,
				Data = dataServ.SearchGuilds(gs, comm)
			};
		}

		public Result ShowGuildComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm))
				return Params.Failure(gs, comm);
			long guildId = comm.GetLong("guildid");
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			FullGuild fullGuild = dataServ.LoadFullGuild(gs, guildId);
			if(fullGuild != null)
			{
				return new Result()
				{
					Ok = true,
					Data = fullGuild
				};
			}
			else
			{
				// A missing guild yields a message Result instead of Ok with null Data.
				return new Result("Guild was not found.", true);
			}
		}

		public Result CreateGuildComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm))
				return Params.Failure(gs, comm);
			// The payload is cast with as, so anything other than a Guild becomes null and
			// CreateGuild rejects it.
			Guild guild = comm.Data as Guild;
			// CreateGuild both saves the guild and charges the start cost; null means a check, the
			// save or the charge failed.
			Guild newGuild = CreateGuild(gs, guild);
			if(newGuild != null)
			{
				IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
				// Only when this second save succeeds are the default tiers and the creator's
				// membership written.
				if(dataServ.SaveGuild(gs, newGuild))
				{
					List<GuildTier> newTiers = new List<GuildTier>();
					// Seeds tiers 1 to 5 from highest rank to lowest. Tier 1 is what
					// CanPerformAction lets through unconditionally, and AdmitGuildMemberComm
					// places newcomers in the highest number, here 5.
					for(int i = 1; i <= 5; i++)
					{
						GuildTier tier = dataServ.NewTier();
						tier.Tier = i;
						if(i == 1)
						{
							tier.Name = "Guild Master";
						}
						if(i == 2)
						{
							tier.Name = "Administrator";
						}
						if(i == 3)
						{
							tier.Name = "Full Member";
						}
						if(i == 4)
						{
							tier.Name = "Member";
						}
						if(i == 5)
						{
							tier.Name = "Initiate";
						}
						tier.GuildId = newGuild.Id;
						if(i == 1)
						{
							// -1 has every bit set, so the top tier passes any (Flags & action)
							// test; the other tiers keep whatever Flags NewTier gives them.
							tier.Flags = -1;
						}
						newTiers.Add(tier);
						dataServ.SaveGuildTier(gs, tier);
					}
					// The creator joins at tier 1, the Guild Master tier created above.
					GuildMember mem = dataServ.NewMember();
					mem.GuildId = newGuild.Id;
					mem.UserId = gs.user.DatabaseId;
					mem.Tier = 1;
					dataServ.SaveGuildMember(gs, mem);

					// Carries the freshly loaded FullGuild under the name ShowGuild, the same
					// payload shape ShowGuildComm returns.
					return new Result("Guild Created!", true)
					{
						Name = "ShowGuild",
						Data = dataServ.LoadFullGuild(gs, newGuild.Id),
					};
				}
			}
			return new Result("Failed to create guild", false);
		}

		/// <summary>
		/// Returns the saved guild, or null on any failure. Checks run in order: session, non-null
		/// guild, a non-empty name owned by the caller, subscriber status, a configured cost of at
		/// least 1, and enough of currency type 1. Then it saves and finally charges. Because the
		/// save comes first, name uniqueness is settled before any money moves.
		/// </summary>
		public Guild CreateGuild(GameState gs, Guild guild)
		{
			if(Params.GSBad(gs))
			return null;
			if(guild == null)
			{
				return null;
			}
			//validate that this user is allowed to create a guild
			//see if guild name is available and meets current requirements
			//charge money for the guild - username must have sufficient money
			if(String.IsNullOrEmpty(guild.Name) || guild.OwnerId != gs.user.DatabaseId)
			{
				return null;
			}
			if(!gs.user.IsSubscriber(gs))//make sure this user is a subscriber
			{
				return null;
			}
			int cost = GetGuildStartCost(gs);
			CurrencyService currServ = gs.fact.GetInstance<CurrencyService>();
			long quantity = currServ.GetQuantity(gs, 1);
			// A missing or unparsable setting parses to 0, so it disables creation just like an
			// explicit 0 or a negative cost.
			if(cost < 1)//this could be our basis for introducting this feature
			{
				return null;
			}
			else if(quantity < cost)
			{
				return null;
			}
			
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			if(!dataServ.SaveGuild(gs, guild))//the save is the best place to find out if the guild name is unique or not
			{
				return null;
			}
			// Charges the cost as a negative amount of currency type 1, the same type whose
			// balance was checked above.
			if(!currServ.AddCurrency(gs, 1, -cost, 0, 18, 0, cost, "Create", false, true, true, ""))
			{
				return null;
			}
			return guild;
		}

		/// <summary>
		/// Returns 0 when gs or its factory is missing or when the setting is not a valid int. For
		/// example, "250" gives 250 and "abc" gives 0.
		/// </summary>
		public int GetGuildStartCost(GameState gs)
		{
			if(gs == null || gs.fact == null)
			{
				return 0;
			}
			CurrencyService currServ = gs.fact.GetInstance<CurrencyService>();
			string costString = gs.settings.Find(GuildStartCost);
			int cost = 0;
			int.TryParse(costString, out cost);
			return cost;
		}

		/// <summary>
		/// Copies only Message from a resubmitted application, so the stored application keeps its
		/// other fields. Being virtual, it can be overridden to copy more.
		/// </summary>
		public virtual void UpdateOldApplicationData(GuildApplication oldApp, GuildApplication newApp)
		{
			if(oldApp == null || newApp == null)
			{
				return;
			}
			oldApp.Message = newApp.Message;
		}

		public Result ApplyToGuildComm(GameState gs, Command comm)
		{	
			if(Params.Bad(gs, comm))
				return Params.Failure(gs, comm);
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			GuildApplication newApp = comm.Data as GuildApplication;
			if(newApp == null)
			{
				return new Result("No application found!", true);
			}
			// The applicant is always the caller; any UserId in the payload is overwritten before
			// the search below.
			newApp.UserId = gs.user.DatabaseId;
			// The target guild's applications are scanned for one by the same user, so a repeat
			// application reuses the stored one instead of building a second.
			IList<GuildApplication> apps = dataServ.GetGuildApplications(gs, newApp.GuildId);
			//find existing app we may have
			GuildApplication oldApp = null;
			if(apps != null)
			{
				for(int i = 0; i < apps.Count; i++)
				{
					if(apps[i].GuildId == newApp.GuildId && apps[i].UserId == newApp.UserId)
					{
						oldApp = apps[i];
						break;
					}
				}
				if(oldApp != null)
				{
					//now overwrite some data in the old app based on values in the new one
					UpdateOldApplicationData(oldApp, newApp);
					// From here on, the stored application, with its Message replaced, is what
					// gets saved and returned.
					newApp = oldApp;
				}
			}
			if(dataServ.SaveGuildApplication(gs, newApp))
			{
				return new Result("Applcation " + (oldApp != null ? "updated" : "sent"), true) {
					Name = "ApplyToGuild",
					Data = newApp
				};
			}
			else
			{
				return new Result("Application could not be sent.", true);
			}
		}

		/// <summary>
		/// Promotes a member one rank by lowering their tier number. Rank alone decides here; no
		/// Flags bit is checked.
		/// </summary>
		public Result PromoteGuildMemberComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm))
				return Params.Failure(gs, comm);
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			long guildId = comm.GetLong("guildid");
			long userId = comm.GetLong("userid");
			// The caller's own membership and tier set the limit on whom they may promote.
			GuildMember mem = dataServ.GetGuildMember(gs, guildId, gs.user.DatabaseId);
			if(mem == null)
			{
				return new Result("You aren't in this guild", true);
			}
			GuildTier tier = dataServ.GetGuildTier(gs, guildId, mem.Tier);
			if(tier == null)
			{
				return new Result("Your tier was not found.", true);
			}
			GuildMember memToModify = dataServ.GetGuildMember(gs, guildId, userId);
			if(memToModify == null)
			{
				return new Result("That member isn't in this guild", true);
			}
			int newTier = memToModify.Tier - 1;//promote means gaining a LOWER tier
			// The target must sit strictly below the caller's rank. For example, with the caller
			// at tier 2, a target at 4 moves to 3 and a target at 3 moves to 2. A target at 2 or 1
			// is refused.
			if(memToModify.Tier <= tier.Tier || newTier < tier.Tier)
			{
				return new Result("You can't promote or demote someone who's at your tier or higher.", true);
			}
			memToModify.Tier = newTier;
			if(dataServ.SaveGuildMember(gs, memToModify))
			{
				return new Result("Tier updated", true);
			}
			return new Result("Tier failed to update", false);
		}

		/// <summary>
		/// Turns a pending application into membership at the guild's lowest rank, then removes the
		/// application.
		/// </summary>
		public Result AdmitGuildMemberComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm))
				return Params.Failure(gs, comm);
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			long guildId = comm.GetLong("guildid");
			long userId = comm.GetLong("userid");
			Guild g = dataServ.LoadGuild(gs, guildId);
			if(g == null)
			{
				return new Result("That guild doesn't exist!", true);
			}
			// Only guilds whose GuildTypeId is 1 admit members through this command.
			if(g.GuildTypeId != 1)
			{
				return new Result("This is not the correct kind of guild to add players!", true);
			}
			// The caller's tier must carry the action flag with value 4.
			if(!this.CanPerformAction(gs, gs.user.DatabaseId, guildId, 4))
			{
				return new Result("You can't add people to this guild!", true);
			}
			GuildApplication app = dataServ.GetGuildApplication(gs, guildId, userId);
			if(app == null)
			{
				return new Result("This user didn't apply to this guild.", true);
			}
			GuildMember mem = dataServ.GetGuildMember(gs, guildId, userId);
			if(mem != null)
			{
				return new Result("This user is already in this guild.", true);
			}
			IList<GuildTier> tiers = dataServ.GetGuildTiers(gs, guildId);
			if(tiers == null)
			{
				return new Result("This guild has no tier", true);
			}
			//search for the highest tier - this is the lowest member
			int newTier = 0;
			// For example, tiers 1 to 5 give newTier 5. An empty list leaves 0, which is refused
			// just below.
			for(int i = 0; i < tiers.Count; i++)
			{
				if(tiers[i].Tier > newTier)
				{
					newTier = tiers[i].Tier;
				}
			}
			if(newTier < 1)//negative tiers aren't actually possible through this service for multiple reasons
			{
				return new Result("That new tier doesn't exist!", true);//this happens if you have no tier to offer up
			}
			GuildMember newMem = dataServ.NewMember();
			newMem.UserId = userId;
			newMem.GuildId = guildId;
			newMem.Tier = newTier;
			if(dataServ.SaveGuildMember(gs, newMem))
			{
				// The application is deleted only after the member saves, so a failed save leaves
				// it pending for another attempt.
				dataServ.DeleteGuildApplication(gs, app);
				return new Result("Member Accepted", true) {
					Name = "AdmitGuildMember",
					Data = newMem
				};
			}
			else
			{
				return new Result("Failed to add new member.", true);
			}
		}

		/// <summary>
		/// Declines an application by deleting it, gated by the same action flag 4 as admission.
		/// </summary>
		public Result DenyGuildAdmissionComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm))
				return Params.Failure(gs, comm);
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			long guildId = comm.GetLong("guildid");
			long userId = comm.GetLong("userid");
			Guild g = dataServ.LoadGuild(gs, guildId);
			if(g == null)
			{
				return new Result("That guild doesn't exist!", true);
			}
			//check permissions
			if(!this.CanPerformAction(gs, gs.user.DatabaseId, guildId, 4))
			{
				return new Result("You can't add members to this guild!", true);
			}
			GuildApplication app = dataServ.GetGuildApplication(gs, guildId, userId);
			if(app == null)
			{
				return new Result("This user didn't apply to this guild.", true);
			}
			GuildMember mem = dataServ.GetGuildMember(gs, guildId, userId);
			IList<GuildTier> tiers = dataServ.GetGuildTiers(gs, guildId);
			if(tiers == null)
			{
				return new Result("This guild has no tier", true);
			}
			if(dataServ.DeleteGuildApplication(gs, app))
			{
				return new Result("Member Declined", true) {
					Name = "DenyGuildAdmission",
					Data = g,
				};
			}
			else
			{
				return new Result("Failed to cancel.", true);
			}
		}

		/// <summary>
		/// Self-removal needs no permission unless the caller owns the guild. Removing someone else
		/// needs action flag 8 and a strictly lower rank.
		/// </summary>
		public Result RemoveGuildMemberComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm))
				return Params.Failure(gs, comm);
			long guildId = comm.GetLong("guildid");
			long userId = comm.GetLong("userid");
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			Guild guild = dataServ.LoadGuild(gs, guildId);
			if(guild == null)
			{
				return new Result("That guild doesn't exist!", true);
			}
			if(userId == gs.user.DatabaseId)
			{
				if(userId == guild.OwnerId)
				{
					return new Result("You can't remove yourself from your own guild.", true);
				}
			}
			if(userId != gs.user.DatabaseId && !this.CanPerformAction(gs, gs.user.DatabaseId, guildId, 8))
			{
				return new Result("You can't remove people from this guild.", true);
			}
			GuildMember myMem = dataServ.GetGuildMember(gs, guildId, gs.user.DatabaseId);
			if(myMem == null)
			{
				return new Result("You aren't in this guild", true);
			}
			GuildTier tier = dataServ.GetGuildTier(gs, guildId, myMem.Tier);
			if(tier == null)
			{
				return new Result("Your tier was not found.", true);
			}
			GuildMember memToModify = dataServ.GetGuildMember(gs, guildId, userId);
			if(memToModify == null)
			{	
				return new Result("That member isn't in this guild", true);
			}
			// For example, a caller at tier 2 may remove members at tier 3 or 4 but not at tier 2
			// or 1; leaving the guild yourself skips this test.
			if(userId != gs.user.DatabaseId && memToModify.Tier <= tier.Tier)
			{
				return new Result("You can't remove someone at your tier or higher.", true);
			}
			if(dataServ.DeleteGuildMember(gs, memToModify))
			{
				return new Result("Member Removed", true) {
					Name = "RemoveGuildMember",
					Data = guild
				};	
			}
			return new Result("Failed to remove member", true);
		}

		/// <summary>
		/// Moves currency type 2 from the caller into the guild's Money field, gated by action flag
		/// 32.
		/// </summary>
		public Result DepositGuildMoneyComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm))
				return Params.Failure(gs, comm);
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			long guildId = comm.GetLong("guildid");
			Guild g = dataServ.LoadGuild(gs, comm.GetLong("guildid"));
			if(g == null)
			{
				return new Result("Couldn't find guild", false);
			}
			long amount = comm.GetLong("amount");
			// Zero is refused as well as negative amounts.
			if(amount <= 0)
			{
				return new Result("You can't add a negative amount to a guild vault.", false);
			}
			CurrencyService currServ = gs.fact.GetInstance<CurrencyService>();
			long qty = currServ.GetQuantity(gs, 2);
			// Funds are checked before permission, so a caller who lacks both sees the funds
			// message.
			if(qty < amount)
			{
				return new Result("You don't have enough money to deposit into the guild vault.", false);
			}
			if(!this.CanPerformAction(gs, gs.user.DatabaseId, guildId, 32))
			{
				return new Result("You aren't allowed to add money into this guild.", false);
			}
			
			// The vault is credited first. If debiting the caller then fails, the same amount is
			// subtracted from the vault again to undo the credit.
			if(dataServ.AddAmount(gs, guildId, "Money", amount))
			{
				if(!currServ.AddCurrency(gs, 2, -amount, 0, 18, (int)guildId, amount, "Add", false, false, false, ""))
				{
					dataServ.AddAmount(gs, guildId, "Money", -amount);
					return new Result("Could not deposit money.", false);
				}
				ICharacterService charServ = gs.fact.GetInstance<ICharacterService>();
				// Persists the session character once both sides of the transfer have gone
				// through.
				charServ.Save(gs.ch, gs.repoFact);
				return new Result("Money deposited", true);
			}
			return new Result("Could not deposit money.", false);
		}

		/// <summary>
		/// Reverse of the deposit, gated by action flag 64: the vault is debited first, then the
		/// caller is credited. No vault balance check is made here, so whether Money may go below
		/// zero rests with AddAmount.
		/// </summary>
		public Result WithdrawGuildMoneyComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm))
				return Params.Failure(gs, comm);
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			long guildId = comm.GetLong("guildid");
			Guild g = dataServ.LoadGuild(gs, comm.GetLong("guildid"));
			if(g == null)
			{
				return new Result("Couldn't find guild", false);
			}
			long amount = comm.GetLong("amount");
			if(amount <= 0)
			{
				return new Result("You can't withdraw a negative amount from a guild vault.", false);
			}
			CurrencyService currServ = gs.fact.GetInstance<CurrencyService>();
			if(!this.CanPerformAction(gs, gs.user.DatabaseId, guildId, 64))
			{
				return new Result("You aren't allowed to add money into this guild.", false);
			}
			if(dataServ.AddAmount(gs, guildId, "Money", -amount))
			{
				currServ.AddCurrency(gs, 2, amount, 0, 18, (int)guildId, amount, "Add", false, false, true, "");
				ICharacterService charServ = gs.fact.GetInstance<ICharacterService>();
				charServ.Save(gs.ch, gs.repoFact);	
				return new Result("Money withdrawn", true);
			}
			return new Result("Could not withdraw money.", false);
		}

		public Result SetGuildInfoComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm))
				return Params.Failure(gs, comm);
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			// The posted Guild supplies both the target Id and every value that is saved.
			Guild g = comm.Data as Guild;
			if(g == null)
			{
				return new Result("Couldn't find guild", false);
			}
			// Action flag 16 governs guild info edits; SetGuildTiersComm uses it for tier edits
			// too.
			if(!this.CanPerformAction(gs, gs.user.DatabaseId, g.Id, 16))
			{
				return new Result("You can't edit this guild's info.", false);
			}
			if(!dataServ.SaveGuild(gs, g))
			{
				return new Result("Failed to save guild info", false);
			}
			return new Result("Guild info updated", true);
		}
		//tiers are saved one at a time in this case because we don't know how many tiers have been changed when they post back
		public Result SetGuildTiersComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm))
				return Params.Failure(gs, comm);
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			// Data must be an IList<GuildTier>. Any other payload becomes null and is treated like
			// an empty list.
			IList<GuildTier> tiers = comm.Data as IList<GuildTier>;
			if(tiers == null || tiers.Count < 1)
			{
				return new Result("No guild tiers were updated.", false);
			}
			//validate that all these tiers are for the same guild
			long guildId = 0;
			// This first pass validates every tier and settles their Ids before any write, so a
			// rejected batch saves nothing.
			for(int i = 0; i < tiers.Count; i++)
			{
				GuildTier tier = tiers[i];
				if(tier.Id < 1)//tier.Id as the key, first check that it's intialized to anything	at all
				{
					return new Result("Tier had no initial Id", false);
				}
				// guildId starts at 0, so the first tier sets it. For example, tiers for guilds 7,
				// 7 and 9 are refused on the third.
				if(guildId > 0 && tier.GuildId != guildId)
				{
					return new Result("Cannot save tiers from different guilds.", false);
				}
				guildId = tier.GuildId;

				// Matches on guild and tier number, so the posted tier number, not its Id, picks
				// which stored row is overwritten.
				GuildTier existingGuild = dataServ.GetGuildTier(gs, tier.GuildId, tier.Tier);
				if(existingGuild != null && existingGuild.Id != tier.Id)
				{
					tier.Id = existingGuild.Id;//updates will fail if we don't have the right Id
				}
			}
			// Checked only after all tiers agree on one guild, so the flag is tested against that
			// guild.
			if(!this.CanPerformAction(gs, gs.user.DatabaseId, guildId, 16))
			{
				return new Result("You can't edit this guild's tiers.", false);
			}
			bool success = true;
			// Stops at the first failed save. Tiers saved before it stay saved, so a failure can
			// leave some tiers changed and others not.
			for(int i = 0; i < tiers.Count; i++)
			{
				if(!dataServ.SaveGuildTier(gs, tiers[i]))
				{
					success = false;
					break;
				}
			}
			if(!success)
			{
				return new Result("Failed to save all guild tiers", false);
			}
			return new Result("Guild tiers updated", true);

		}	

		/// <summary>
		/// Loads the user's membership and its tier in the guild and hands both to the overload. A
		/// non-member arrives there with a null member and is refused.
		/// </summary>
		public bool CanPerformAction(GameState gs, long userId, long guildId, int action)
		{
			if(gs == null || gs.repoFact == null || gs.fact == null)
				return false;
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			GuildMember clickedMember = dataServ.GetGuildMember(gs, guildId, userId);
			GuildTier tier = null;
			if(clickedMember != null)
			{
				tier = dataServ.GetGuildTier(gs, guildId, clickedMember.Tier);
			}
			return CanPerformAction(gs, userId, clickedMember, tier, action);
		}

		/// <summary>
		/// Tier 1 passes any action. Otherwise the member must be userId, must belong to the tier's
		/// guild, and the tier's Flags must share a bit with action. For example, Flags 20 (16 | 4)
		/// allows actions 4 and 16 but not 8.
		/// </summary>
		public bool CanPerformAction(GameState gs, long userId, GuildMember mem, GuildTier tier, int action)
		{
			//check permissions - use userid
			if(gs == null || mem == null)
				return false;
			if(tier == null)
				return false;
			if(tier.Tier == 1)
			{
				return true;//Guild Master is allowed to do whatever they want to the guild
			}
			if(mem.UserId != userId)
				return false;
			if(mem.GuildId != tier.GuildId)
				return false;
			if((tier.Flags & action) == 0)
				return false;
			return true;
		}

		/// <summary>
		/// Lists guilds for the userid given in the command, which need not be the caller.
		/// </summary>
		public virtual Result GetUserGuildsComm(GameState gs, Command comm)
		{
			if(Params.Bad(gs, comm))
				return Params.Failure(gs, comm);
			IGuildDataService dataServ = gs.fact.GetInstance<IGuildDataService>();
			return new Result()
			{
				Ok = true,
				Data = dataServ.GetUserGuilds(gs, comm.GetLong("userid"))
			};
		}

		/// <summary>
		/// Scans guild.Members linearly for the session user's id. Any missing piece, including
		/// null Data, counts as not a member.
		/// </summary>
		public virtual bool IsGuildMember(GameState gs, FullGuild guild)
		{
			if(gs == null || gs.user == null 
				|| guild == null || guild.Data == null
				|| guild.Members == null)
			{
				return false;
			}
			for(int i = 0; i < guild.Members.Count; i++)
			{
				if(guild.Members[i].UserId == gs.user.DatabaseId)
				{
					return true;
				}
			}
			return false;
		}
	}
}
