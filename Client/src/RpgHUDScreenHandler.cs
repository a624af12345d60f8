/*
 * Drives the HUD. RpgHUDScreenHandler fills in the player's name and online state, money,
 * experience and level whenever UpdateHUD is called. RpgHUDButtonHandler opens the zone map,
 * inventory or new game screen from HUD buttons and then passes the click on to its base handler.
 */
using UnityEngine;
using System;

using Common;
using Services;
using Domain;

public class RpgHUDButtonHandler : BaseHUDButtonHandler
{
	protected override void InnerOnClick(string nm)
	{
	    if ( (gs == null) || (gs.fact == null) )
			return;
		
	    // The map and inventory buttons need a user, a loaded world and zone, and no zone
	    // generation in progress. Both close every open screen first, while New Game opens over
	    // them.
	    if (nm == "ZoneMapButton") {
			if (gs.user == null)
			    return;
            
			if ((gs.zone == null) || (gs.world == null) || UnityZoneGenService.GeneratingZone)
			    return;
			    
	        IScreenService ss = gs.fact.GetInstance<IScreenService>();
	        ss.RemoveAllScreens(gs, true, false);
			ss.ShowScreen(gs, "ZoneMap");
		} else if (nm == "InventoryButton") {
			if (gs.user == null)
			    return;
			if ((gs.world == null) || (gs.zone == null) || UnityZoneGenService.GeneratingZone)
			    return;
			
	        IScreenService ss = gs.fact.GetInstance<IScreenService>();
	        ss.RemoveAllScreens(gs, true, false);
			ss.ShowScreen(gs, "Inventory");
		} else if (nm == "NewGameButton") {
			if (gs.user == null)
			    return;
			    
			IScreenService ss = gs.fact.GetInstance<IScreenService>();
			ss.ShowScreen(gs, "NewGame");
		}
		
	    // Reached for every button name once the checks pass, so buttons handled above also reach
	    // the base; a failed check returns before this line.
	    base.InnerOnClick(nm);
	}
}

public class RpgHUDScreenHandler : HUDScreenHandler
{
	#region Overrides
	
	#region ScreenHandler
	
    public override string GetScreenName()
    {
        return "HUD";
    }
    
    public override void UpdateHUD(string name, object obj)
    {
		// Whatever name is given, the user info is refreshed.
		if (string.IsNullOrEmpty(name))
		    name = string.Empty;
		    
        UpdateUserInfo();

        name = name.ToLower();
		return;
	}
    #endregion ScreenHandler
    
	#endregion Overrides
    
    
	#region Member Functions
	
	protected virtual void UpdateUserInfo()
	{
		string txt;
		if (gs.user != null) {
			txt = gs.user.Name;
			// Any user id other than the local one is shown as online.
			if (gs.user.Id != "LocalUserId") {
				txt += " (Online)";
			}
		    txt = "Name: " + txt;
			SetText("PlayerNameText", txt);
		} else {
		    SetText("PlayerNameText", "Not Logged In");
		}
		
        long currMoney = 0;
        int currLv = 0;
        long currTotalExp = 0;
        long totLevelExp = 0;
        long currExp = 0;
        string expTxt = string.Empty;
        
        if (gs.ch != null) {
            CurrencyService cs = gs.fact.GetInstance<CurrencyService>();
            // Currency 2 is shown as money, and currency 3 is read as total experience.
            currMoney = cs.GetQuantity(gs, 2);
            // A level below 1 is raised to 1 and written back to the character.
            if (gs.ch.Level < 1)
                gs.ch.Level = 1;
            currLv = gs.ch.Level;
            currTotalExp = cs.GetQuantity(gs, 3);
            
            if (gs.data != null) {
                // Reads the data for the next level, not the current one.
                LevelData ld = gs.data.Get<LevelData>(gs.ch.Level + 1);
                if (ld != null) {
                    totLevelExp = ld.TotalExp;
                    currExp = ld.CurrExp;
                    
                    // Experience gained toward the next level, shown over the amount that step
                    // needs. For example, TotalExp 1000, CurrExp 400 and a total of 800 give 800 −
                    // 600 = 200, displayed as "200/400".
                    long togo = currTotalExp - (totLevelExp - currExp);
                    expTxt = togo + "/" + currExp;
                }
            }
        }
        
        string env = string.Empty;
        string currEnv = gs.settings.Find("Env");
        // Appends " D" for Dev or " T" for Test to the money text; Live or any other value adds
        // nothing.
        if (currEnv == "Dev")
            env = " D";
        if (currEnv == "Test")
            env = " T";
        if (currEnv == "Live")
            env = string.Empty;
        
        SetText("MoneyText", "" + Common.StrUtils.PrintCommaValue(currMoney) + " " + env);
        SetText("ExpText", "XP: " + expTxt + " ");
        SetText("LevelText", "Lv: " + currLv );
	}
    #endregion Member Functions
	
	
}
