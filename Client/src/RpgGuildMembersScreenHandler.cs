/*
 * Pages guild members six at a time through TypePageScreenHandler. RpgGuildMembersButtonHandler
 * turns clicks on buttons named GuildDetails or OwnerDetails followed by an id into a ShowGuild or
 * a LoadFullUser command. In both cases it passes the parsed id as the guildid variable.
 */
using System;
using UnityEngine;

using Common;
using Domain;
using Domain.Guilds;
using Services;

public class RpgGuildMembersButtonHandler : BaseBehaviour
{
	// obj is the object that sent the message (not used on the server side)
	protected override void InnerOnClick(string nm)
	{
		if (string.IsNullOrEmpty(nm))
		    return;
		// The id is whatever follows the prefix. If it does not parse or is 0, nothing is sent for
		// that prefix and the next check runs.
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
	        // Ids of 0 or below fall through, and the click does nothing.
	        if (id > 0) {
				ClientCommandService css = gs.fact.GetInstance<ClientCommandService>();
				Command cmd = new Command();
				cmd.Name = "LoadFullUser";
				cmd.SetVar("guildid", id.ToString());
				css.GetData(gs, cmd, false);
				return;
			}
		}
	}
}

public class RpgGuildMembersScreenHandler : TypePageScreenHandler<GuildMember>
{
	#region Overrides
	
	#region TypePageScreenHandler<GuildMember>
	
    public override string GetScreenName()
    {
        return "GuildMembers";
    }
    
    // This is the number we can squeeze into one page
    public override int GetNumPerPage()
    {
        return 6;
    }
    
    public override void ShowItem(GuildMember item, int pos)
    {
    }
	#endregion TypePageScreenHandler<GuildMember>
	
	#endregion Overrides
}
