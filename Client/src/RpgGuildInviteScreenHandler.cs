/*
 * A screen handler registered under the name "GuildInvite" whose ShowData only defers to the base
 * ScreenHandler.
 */
using UnityEngine;

using Common;
using Domain;
using Services;

public class RpgGuildInviteScreenHandler : ScreenHandler
{
	#region Overrides
	
	#region ScreenHandler
	
    public override string GetScreenName()
    {
        return "GuildInvite";
    }
    
    public override void ShowData(object obj = null)
    {
        base.ShowData(obj);
    }

	#endregion ScreenHandler
	
	#endregion Overrides
}
