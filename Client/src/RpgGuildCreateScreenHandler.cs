/*
 * Handles guild creation. RpgGuildCreateButtonHandler reads the form through the screen service
 * and checks, in turn, the name, the type, subscriber status, cost and currency balance. It writes
 * the first failure to ErrorText; if every check passes, it sends a CreateGuild command carrying a
 * new Guild. RpgGuildCreateScreenHandler resets the form and fills the type list each time the
 * screen is shown, and the Clear button reuses its ClearData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Common;
using Domain;
using Services;
using Domain.Guilds;

public class RpgGuildCreateButtonHandler : BaseBehaviour
{
	#region Variables
	
	/// <summary>
	/// Cached after the first successful lookup of the screen root, so later clicks skip the
	/// search.
	/// </summary>
	private GameObject parent = null;
	
	#endregion
	
	// obj is the object that sent the message (not used on the server side)
	protected override void InnerOnClick(string nm)
	{
		if (parent == null) {
	        parent = GameObjectUtils.FindSingleton("UIRootGuildCreate");
			if (parent == null)
				return;
		}
		Domain.IScreenService ss = gs.fact.GetInstance<Domain.IScreenService>();
		RpgGuildCreateScreenHandler pg = GameObjectUtils.GetComponentNamed<RpgGuildCreateScreenHandler>(parent);
		if (pg == null)
			return;

		if (nm == "ClearButton") {
            pg.ClearData();
			return;
		}
		if (nm != "CreateButton") {
			return;
		}
		
		string guildName = ss.GetText(gs, "GuildCreate", "GuildNameInput");
		if (string.IsNullOrEmpty(guildName)) {
		    pg.SetText("ErrorText", "You must select a name.");
		    return;
		}
		// Names of exactly 100 characters pass; 101 or more are rejected.
		if (guildName.Length  > 100) {
            pg.SetText("ErrorText", "Names must be less than 100 characters.");
		    return;
		}
		
		// The configurable display word for guilds, lower-cased for use mid-sentence; it falls
		// back to "Guild".
		string gname = gs.settings.Find("GuildName");
		if (string.IsNullOrEmpty(gname)) {
			gname = "Guild";
		}
		string gname2 = gname.ToLower();
		
		IGuildDataService gds = gs.fact.GetInstance<IGuildDataService>();
		IList<NameValue> guildTypes = gds.GetGuildTypeList();
		int guildType = UIList.GetSelectedInt(gs, "GuildCreate", "Type");
		// A type is required only when the type list has entries; with no types, a selection of 0
		// is accepted.
		if ((guildType < 1) && 
		    (guildTypes != null) && (guildTypes.Count > 0)) {
			pg.SetText("ErrorText", "You must pick a type for your " + gname2);
			return;
		}
		
		
		Services.Guilds.GuildService guildService = gs.fact.GetInstance<Services.Guilds.GuildService>();
		
		if (!gs.user.IsSubscriber(gs)) {
		    pg.SetText("ErrorText", "Only subscribers can create " + gname2 + "s.");
			return;
		}
		
		// A cost below 1 means creation is disabled, and this is checked before the balance.
		int cost = guildService.GetGuildStartCost(gs);
		
		CurrencyService cs = gs.fact.GetInstance<CurrencyService>();
		// Balance of currency 1, the same currency named in the shortage message.
		long currTot = cs.GetQuantity(gs, 1);
		if (cost < 1) {
		    pg.SetText("ErrorText", gname + "s cannot be created at the moment.");
			return;
		}
		if (currTot < cost) {
		    pg.SetText("ErrorText", "You need " + cost + " " + cs.GetCurrencyName(gs, 1) + "s to create a " + gname2);
			return;
		}
		
		Command cmd = new Command();
		cmd.Name = "CreateGuild";
		Guild guild = gds.NewGuild();
		guild.Name = guildName;
		guild.OwnerId = gs.user.DatabaseId;
		guild.GuildTypeId = guildType;
		cmd.Data = guild;
		ClientCommandService css = (ClientCommandService) gs.fact.GetInstance<ClientCommandService>();
		css.GetData(gs, cmd, false);
		ss.SetText(gs, "GuildCreate", "ErrorText", "Creating...");
	}
}

public class RpgGuildCreateScreenHandler : ScreenHandler
{
  #region Overrides
	
	#region ScreenHandler
	
    public override string GetScreenName()
    {
        return "GuildCreate";
    }
    
    public override void ShowData(object obj = null)
    {
        ClearData();
        base.ShowData(obj);
    }
    /// <summary>
    /// Clears the error and name fields and rebuilds the Type list.
    /// </summary>
    public void ClearData(object obj = null)
    {
        SetText("ErrorText", string.Empty);
		IGuildDataService gds = gs.fact.GetInstance<IGuildDataService>();
		IList<NameValue> guildTypes = gds.GetGuildTypeList();
		if ( (guildTypes != null) && (guildTypes.Count > 0) ) {
			foreach (NameValue nv in guildTypes) {
				// Removes only the first entry whose Id is below 1. The break ends the loop right
				// after the removal, so the foreach never continues over the changed list.
				if (nv.Id < 1) {
					guildTypes.Remove(nv);
					break;
				}
			}
			UIList.SetupUIList(gameObject, "Type", guildTypes);
		}
		SetText("GuildNameInput", string.Empty);
    }
	#endregion ScreenHandler
	
  #endregion Overrides
}
