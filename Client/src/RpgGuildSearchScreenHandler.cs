/*
 * Runs the guild search screen. RpgGuildSearchButtonHandler handles the user-guilds, clear and
 * create buttons, and any other button name builds a SearchGuilds command from the form. Each
 * field is sent as an id if it parses to a positive number and as a name otherwise. The command is
 * stored on the screen handler before it is sent. RpgGuildSearchScreenHandler empties the form and
 * refills the type list whenever it is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Common;
using Domain;
using Services;

public class RpgGuildSearchButtonHandler : BaseBehaviour
{
	#region Variables
	
	private GameObject parent = null;
	
	#endregion
	
	// obj is the object that sent the message (not used on the server side)
	protected override void InnerOnClick(string nm)
	{
		// Cached after the first successful lookup of the screen root, so later clicks skip the
		// search.
		if (parent == null) {
	        parent = GameObjectUtils.FindSingleton("UIRootGuildSearch");
			if (parent == null)
				return;
		}
		Domain.IScreenService ss = gs.fact.GetInstance<Domain.IScreenService>();
		ClientCommandService css = gs.fact.GetInstance<ClientCommandService>();
		RpgGuildSearchScreenHandler pg = GameObjectUtils.GetComponentNamed<RpgGuildSearchScreenHandler>(parent);
		if (pg == null)
			return;
		
		if (nm == "UserGuildsButton") {
		    // Load up user guilds
			Command ugcmd = new Command();
			ugcmd.Name = "GetUserGuilds";
			ugcmd.SetVar("userid", gs.user.DatabaseId.ToString());
			css.GetData(gs, ugcmd, false);
            pg.SetText("ErrorText", "Loading...");
		    return;
		}
		
		if (nm == "ClearButton") {
            pg.ClearData();
			return;
		}
		if (nm == "CreateButton") {
		    ss.ShowScreen(gs, "GuildCreate", true, null);
			return;
		}
		
		// Any name not matched above, not only a search button, falls through to running a search.
		Command cmd = new Command();

		string guildName = ss.GetText(gs, "GuildSearch", "GuildNameInput");
		string ownerName = ss.GetText(gs, "GuildSearch", "OwnerNameInput");

		long gid = 0;
		// Text such as "42" is sent as an id, while "Knights" fails to parse, leaves 0 and is sent
		// as a name; empty text sends neither.
		long.TryParse(guildName, out gid);
		
		long oid = 0;		
		long.TryParse(ownerName, out oid);
		
		if (gid > 0) {
		    // Variable names are lower-cased; for example, "GuildId" becomes "guildid".
		    cmd.SetVar("GuildId".ToLower(), gid.ToString());
		} else if (!string.IsNullOrEmpty(guildName)) {
		    cmd.SetVar("GuildName".ToLower(), guildName);
		}
		
		if (oid > 0) {
		    cmd.SetVar("OwnerId".ToLower(), oid.ToString());
		} else if (!string.IsNullOrEmpty(ownerName)) {
		    cmd.SetVar("OwnerName".ToLower(), ownerName);
		}
		
		int guildType = UIList.GetSelectedInt(gs, "GuildSearch", "Type");
		// A selection of 0 or below means no type filter.
		if (guildType > 0) {
		    cmd.SetVar("GuildTypeId".ToLower(), guildType.ToString());
		}
			
			
		cmd.Name = "SearchGuilds";
		// Every search starts from the first result.
		cmd.SetVar("startpos", "0");
		// Stored on the screen handler, which keeps the latest query.
		pg.searchCommand = cmd;
		css.GetData(gs, cmd, false);
		ss.SetText(gs, "GuildSearch", "ErrorText", "Searching...");
	}
}


public class RpgGuildSearchScreenHandler : ScreenHandler
{
	public Command searchCommand;

  #region Overrides
	
	#region ScreenHandler
	
    public override string GetScreenName()
    {
        return "GuildSearch";
    }
    
    public override void ShowData(object obj = null)
    {
        ClearData(obj);
        base.ShowData(obj);
    }
    public void ClearData(object obj = null)
    {
        SetText("ErrorText", string.Empty);
		IGuildDataService gds = gs.fact.GetInstance<IGuildDataService>();
		IList<NameValue> guildTypes = gds.GetGuildTypeList();
		if ( (guildTypes != null) && (guildTypes.Count > 0) ) {
			// Fetches the type list a second time for the UI list; unlike on the create screen, no
			// entry is removed.
			UIList.SetupUIList(gameObject, "Type", gds.GetGuildTypeList());
		}
        
		SetText("OwnerNameInput", string.Empty);
		SetText("GuildNameInput", string.Empty);
    }
	#endregion ScreenHandler
	
  #endregion Overrides
}
