/*
 * Handles the guild detail screen's buttons by name. Each click first resolves the screen handler
 * under the cached UIRootGuildShow root, its guild as a VhorseFullGuild, and the
 * VhorseGuildService, returning if any is missing. The user's guild tier is looked up once for the
 * permission checks. Actions send a command through ClientCommandService, open another screen with
 * guild data, or, for bank moves, also adjust the local guild balance and redraw the bank text and
 * HUD right after sending.
 */
using UnityEngine;
using System.Xml.Serialization;
using Common;
using Domain;
using Domain.Guilds;
using Services;

public class VhorseGuildShowButtonHandler : BaseBehaviour {
	private GameObject parent;
	// Use this for initialization
	public VhorseGuildShowButtonHandler() {

	}


	protected override void InnerOnClick(string nm) {
		if (string.IsNullOrEmpty(nm)) {
			return;
		}
		
		if (parent == null) {
			parent = GameObjectUtils.FindSingleton("UIRootGuildShow");
			if (parent == null) {
				return;
			}
		}
		IScreenService ser = (IScreenService)gs.fact.GetInstance<IScreenService>();
		VhorseGuildShowScreenHandler handler = GameObjectUtils.GetComponentNamed<VhorseGuildShowScreenHandler>(parent, string.Empty);
		
		if (handler == null) {
			ser.SetText(gs, "EventCreate", "ErrorText", "Internal screen error");
			return;
		}

		Domain.Guilds.FullGuild guild = handler.guild;

		if (guild == null) {
			return;
		}

		if (guild.Data == null) {
			return;
		}


		Domain.Vhorse.VhorseFullGuild g = guild as Domain.Vhorse.VhorseFullGuild;

		if (g == null) {
			return;
		}

		Services.Vhorse.VhorseGuildService vgs = gs.fact.GetInstance<Services.Guilds.GuildService>() as Services.Vhorse.VhorseGuildService;

		if (vgs == null) {
			return;
		}

		// gt is null when the user has no tier in this guild. The withdraw and applications checks
		// treat null as no permission.
		Domain.Guilds.GuildTier gt = g.GetUserGuildTier(gs.user.DatabaseId);


		Command cmd = null;
		ClientCommandService ccs = (ClientCommandService)gs.fact.GetInstance < ClientCommandService>();
		

		// ApplyToGuild sends a GuildApplication object as the command's Data rather than as vars,
		// with the ApplyInput text as its message.
		if(nm == "ApplyButton") {
			cmd = new Command();
			cmd.Name = "ApplyToGuild";

			GuildApplication app = new GuildApplication();
			app.GuildId = guild.Data.Id;
			app.Message = ser.GetText(gs, "GuildShow", "ApplyInput");
			app.UserId = gs.user.DatabaseId;

			cmd.Data = app;


			ccs.GetData(gs, cmd, false);

		} else if(nm == "OwnerButton") {
			IUserDataService ids = (IUserDataService)gs.fact.GetInstance<IUserDataService>();
			ids.LoadFullUser(gs, guild.Data.OwnerId);
			handler.SetText("ErrorText", "Loading Owner...");

			ccs.GetData(gs, cmd, false);

		} else if(nm == "MembersButton") {
			// GuildTypeId 1 opens the members list and 2 opens the animals list. Any other type
			// does nothing.
			if(guild.Data.GuildTypeId == 1) {
	
				ser.ShowScreen(gs, "GuildMembers", true, guild.Members);
			} else if (guild.Data.GuildTypeId == 2) {
				
				ser.ShowScreen(gs, "GuildAnimals", true, g.Animals);

			}
		} else if(nm == "DepositButton") {
			string amt = ser.GetText(gs, "GuildShow", "BankInput");
			int numAmt = 0;

			// TryParse leaves 0 for text like "abc", so it fails the positive check below just as
			// "-5" does.
			int.TryParse(amt, out numAmt);

			// Checks run in order: positive amount, enough of currency 2 held by the user, then
			// membership. Only then is the command sent.
			if (numAmt <= 0) {
				handler.SetText("ErrorText", "You must deposit a positive amount.");
				return;
			}
        
			CurrencyService cs = (CurrencyService)gs.fact.GetInstance<CurrencyService>();
			long curr = cs.GetQuantity(gs, 2);

			if (curr < numAmt) {
				handler.SetText("ErrorText", "You don't have enough money.");
				return;
			}
	        
			if(!vgs.IsGuildMember(gs, g)) {
				handler.SetText("ErrorText", "Only members can deposit money.");
				return;
			}

			cmd = new Command();
			cmd.Name = "DepositGuildMoney";
			cmd.SetVar("guildid", guild.Data.Id.ToString());
			cmd.SetVar("amount", numAmt.ToString());

			ccs.GetData(gs, cmd, false);

			//client only
			guild.Data.Money += numAmt;
			// Takes the deposited amount out of the local currency 2 balance so the HUD refresh
			// below shows it.
			cs.AddCurrency(gs, 2, -numAmt,0, 18, 0, -numAmt, "Deposit");

			handler.ShowBankText();
			gs.Dispatch("hud", null);

		} else if(nm == "WithdrawButton") {

			// Withdrawal needs tier flag 64. The balance check uses the guild money held locally,
			// which deposits and withdrawals here also adjust.
			if(gt == null || !gt.HasFlag(64)) {
				handler.SetText("ErrorText", "You can't withdraw money.");
				return;
			}

			string amt = ser.GetText(gs, "GuildShow", "BankInput");
			int numAmt = 0;
			
			int.TryParse(amt, out numAmt);
			
			if (numAmt <= 0) {
				handler.SetText("ErrorText", "You must withdraw a positive amount.");

				return;
			}
			
			if(guild.Data.Money < numAmt) {
				handler.SetText("ErrorText", "The guild bank doesn't have enough money.");

				return;
			}

			cmd = new Command();
			cmd.Name = "WithdrawGuildMoney";
			cmd.SetVar("guildid", guild.Data.Id.ToString());
			cmd.SetVar("amount", numAmt.ToString());

			ccs.GetData(gs, cmd, false);

			//client only
			guild.Data.Money -= numAmt;

			handler.ShowBankText();
			gs.Dispatch("hud", null);


		} else if(nm == "ApplicationsButton") {
			// Viewing applications needs tier flag 4.
			if(gt == null || !gt.HasFlag(4)) {
				handler.SetText("ErrorText", "You can't view applications.");
				return;
			}

			ser.ShowScreen(gs, "GuildApplications", true, g.Applications);


		}
	}
	

}
