using UnityEngine;

using Common;
using Domain;
using Services;
using Domain.Guilds;

/// <summary>
/// Ignores every click past the empty-name check.
/// </summary>
public class RpgGuildApplicationsButtonHandler : BaseBehaviour
{
	// obj is the object that sent the message (not used on the server side)
	protected override void InnerOnClick(string nm)
	{
		if (string.IsNullOrEmpty(nm))
		    return;
	}
}

/// <summary>
/// Lists guild applications three per page. ShowItem draws nothing.
/// </summary>
public class RpgGuildApplicationsScreenHandler : TypePageScreenHandler<Domain.Guilds.GuildApplication>
{
	#region Overrides
	
	#region TypePageScreenHandler<Domain.Guilds.GuildApplication>
	
    public override string GetScreenName()
    {
        return "GuildApplications";
    }
    
    // This is the number we can squeeze into one page
    public override int GetNumPerPage()
    {
        // Page size for this screen.
        return 3;
    }
    
    public override void ShowItem(Domain.Guilds.GuildApplication item, int pos)
    {
    }
	#endregion TypePageScreenHandler<Domain.Guilds.GuildApplication>
	
	#endregion Overrides
}
