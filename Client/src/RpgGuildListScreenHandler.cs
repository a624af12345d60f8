/*
 * Shows a list of guilds in pages of five and turns clicks on their buttons into server commands.
 * ShowData takes the list, and ShowPage rebuilds the page container with a label and two buttons
 * for each guild. Each button's name is a prefix followed by an id. RpgGuildListButtonHandler
 * strips the prefix and parses the id to send either ShowGuild or LoadFullUser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Common;
using Domain;
using Domain.Guilds;
using Services;

public class RpgGuildListButtonHandler : BaseBehaviour
{
	// obj is the object that sent the message (not used on the server side)
	protected override void InnerOnClick(string nm)
	{
		if (string.IsNullOrEmpty(nm))
		    return;
		// The id is whatever follows the prefix; for example, "GuildDetails42" gives 42. If the
		// rest does not parse, id stays 0 and nothing is sent.
		if (nm.IndexOf("GuildDetails") >= 0) {
	        string t = nm.Replace("GuildDetails", string.Empty);
	        long id = 0;
	        long.TryParse(t, out id);
	        Debug.Log("Showguild: " + id);
	        if (id > 0) {
				ClientCommandService css = gs.fact.GetInstance<ClientCommandService>();
				Command cmd = new Command();
				cmd.Name = "ShowGuild";
				cmd.SetVar("guildid", id.ToString());
				css.GetData(gs, cmd, false);
				return;
			}
		}
		if (nm.IndexOf("OwnerDetails") >= 0) {
	        string t = nm.Replace("OwnerDetails", string.Empty);
	        long id = 0;
	        long.TryParse(t, out id);
	        Debug.Log("Show owner: " + id);
	        if (id > 0) {
				ClientCommandService css = gs.fact.GetInstance<ClientCommandService>();
				Command cmd = new Command();
				cmd.Name = "LoadFullUser";
				cmd.SetVar("userid", id.ToString());
				css.GetData(gs, cmd, false);
				return;
			}
		}
	}
}

public class RpgGuildListScreenHandler : PageScreenHandler
{
	#region Member Variables
	
    private IList<Guild> list;

	#endregion Member Variables
	
	#region Overrides
	
	#region ScreenHandler
	
    public override string GetScreenName()
    {
        return "GuildList";
    }
    
    public override void ShowData(object obj = null)
    {
        base.ShowData(obj);
        
       // Anything other than an IList<Guild>, including null, leaves list null, and ShowPage then
       // shows an empty page.
       list = obj as IList<Guild>;
       
      
        NumPerPage = 5;
        StartPos = 0;
        ShowPage(0);
    }
	#endregion ScreenHandler
	
	#region PageScreenHandler
	
	public override void ShowPage(int startPos)
	{
        GameObject cont = GetPageCont();
        // Old rows are removed before the early returns, so a missing or empty list leaves the
        // page cleared.
        GameObjectUtils.DestroyAllChildren(cont);
        
		StartPos = startPos;
		if (list == null)
			return;
		
		MaxNum = list.Count;
		if (list.Count == 0)
			return;
		
		// Keeps the start inside the list; for example, a start of 7 with 5 guilds becomes 4,
		// which shows only the last guild.
		StartPos = MathUtils.Clamp(0, StartPos, MaxNum-1);

		int idx=0;
		for (int i=StartPos; i < (StartPos + NumPerPage); i++) {
			if (i >= list.Count)
				break;
			Guild item = list[i];
			ShowItem(item, idx);
			idx++;
		}
		
		ShowPrevNextButtons();
	}
    private void ShowItem(Guild guild, int numShown)
    {
        // Each row's position starts at 250 and drops by 100 for every item already shown, so the
        // third row (index 2) uses 50; the Owner button sits 35 lower than its row.
        int spacing = 100;
        GameObject cont = GetPageCont();
        int startPosX = 250;
        startPosX -= spacing * numShown;
        if (guild == null)
            return;
        GameObject obj = null;
        
		UIFactory uif = new UIFactory();
		obj = uif.Create(gs, "Label", cont, "GuildName" + guild.Id, new Rect(-260, startPosX, 800, 30), 
			guild.Name + " owned by " + guild.OwnerName, string.Empty, "left");
			
		// Button names carry the guild or owner id, and their clicks are routed to
		// RpgGuildListButtonHandler.
		obj = uif.Create(gs, "Button", cont, "GuildDetails" + guild.Id, new Rect(220, startPosX, 80, 30), "View", "RpgGuildListButtonHandler");
		obj = uif.Create(gs, "Button", cont, "OwnerDetails" + guild.OwnerId, new Rect(220, startPosX-35, 80, 30), "Owner", "RpgGuildListButtonHandler");
		if (obj == null)
		    return;
    }
	#endregion PageScreenHandler
	
	#endregion Overrides
}
