/*
 * Fills the guild detail screen from the FullGuild given to ShowData and keeps it in the public
 * guild field that VhorseGuildShowButtonHandler reads. Anything that is not a VhorseFullGuild with
 * Data removes the screen instead. Membership decides visibility: members see the applications and
 * bank controls, and non-members of guilds whose type is not 2 see the apply controls. The button
 * handler calls ShowBankText after a deposit or withdrawal to redraw the balance.
 */
using UnityEngine;
using Services;
using Common;
using Domain;
using Domain.Guilds;
using Domain.Vhorse;

public class VhorseGuildShowScreenHandler : ScreenHandler{
	public FullGuild guild;

	// Use this for initialization
	public VhorseGuildShowScreenHandler() {

	}

	public override string GetScreenName() {
		return "GuildShow";
	}

	public override void ShowData(object obj = null) {
		guild = obj as FullGuild;
		

		IScreenService ser = gs.fact.GetInstance<IScreenService>();
		VhorseFullGuild g = guild as VhorseFullGuild;
		
		if (guild == null || guild.Data == null || g == null ) {
			ser.RemoveScreen(gs, "GuildShow", true);
			return;
		}

		Services.Vhorse.VhorseGuildService vgs = gs.fact.GetInstance<Services.Guilds.GuildService>() as Services.Vhorse.VhorseGuildService;

		bool agm = vgs.IsGuildMember(gs, guild);

		SetText("ErrorText", string.Empty);
		
		SetText("NameText", guild.Data.Name);

		SetText("OwnerText", guild.Data.OwnerName);

		string[] tagFields = new string[] {"ApplicationsText", "ApplicationsButton",
			"BankText", "BankInput","DepositButton", "WithdrawButton" };

		// Each of these six controls is shown to members only.
		for(int i = 0; i < tagFields.Length; i++) {
			GameObjectUtils.SetActive(gameObject, tagFields[i], agm);
		}

		int numMembers = 0;

		// Type 2 guilds count animals and others count members. A count of 1 reads "1 Animal" and
		// 0 reads "0 Animals".
		if(guild.Data.GuildTypeId == 2) {

			if(g.Animals != null) {
				numMembers = g.Animals.Count;
			}
			SetText("MembersText", numMembers + " Animal"+(numMembers == 1 ? string.Empty : "s"));
			
		} else {
			if(g.Members != null) {
				numMembers = g.Members.Count;
			}
			SetText("MembersText", numMembers + " Member"+(numMembers == 1 ? string.Empty : "s"));
		}



		int numAppMembers = 0;
		if(guild.Applications != null) {
			numAppMembers = guild.Applications.Count;
		}
		
		SetText("ApplicationsText", numAppMembers + " Application"+(numAppMembers == 1 ? string.Empty : "s"));



		if(!agm && guild.Data.GuildTypeId != 2) {
			GameObjectUtils.SetActive(gameObject, "ApplyButton", true);
			GameObjectUtils.SetActive(gameObject, "ApplyInput", true);
			GameObjectUtils.SetActive(gameObject, "ApplyText", true);

		} else {
			GameObjectUtils.SetActive(gameObject, "ApplyButton", false);
			GameObjectUtils.SetActive(gameObject, "ApplyInput", false);
			GameObjectUtils.SetActive(gameObject, "ApplyText", false);

		}


		ShowBankText();
	
	}


	/// <summary>
	/// Redraws the balance with comma grouping and resets the bank input to "0". It does nothing
	/// until a guild with Data is set.
	/// </summary>
	public void ShowBankText() {
		if (guild == null || guild.Data == null) {
			return;
		}


		SetText("BankText", "Bank: "+StrUtils.PrintCommaValue(guild.Data.Money));
		SetText("BankInputText", "0");
	}

}
