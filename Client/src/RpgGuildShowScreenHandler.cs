/*
 * Names the guild show screen "GuildShow" and passes any data unchanged to the base ScreenHandler,
 * adding no display logic.
 */
using UnityEngine;

using Common;
using Domain;
using Domain.Guilds;
using Services;

public class RpgGuildShowScreenHandler : ScreenHandler
{
	#region Overrides
	
	#region ScreenHandler
	
    public override string GetScreenName()
    {
        return "GuildShow";
    }
    
    public override void ShowData(object obj = null)
    {
        base.ShowData(obj);
    }
	#endregion ScreenHandler
	
	#endregion Overrides
}
