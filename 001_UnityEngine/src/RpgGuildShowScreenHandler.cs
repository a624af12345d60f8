using UnityEngine;

using Common;
using Domain;
using Domain.UnityUI;
using Domain.Guilds;
using Services;
using Services.Scripting;
using Services.Commands;
using Services.Networking;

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
