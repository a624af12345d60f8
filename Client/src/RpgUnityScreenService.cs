/*
 * Adds ChatLog to the base class's list of non-screen UI, creating the list if the base returns
 * null. While ForceShowLoadingScreen is set, it ignores requests to remove the Loading screen.
 */
using UnityEngine;
using System.Collections;
using Domain;
using Services;
using System.Collections.Generic;

public class RpgUnityScreenService : UnityScreenService
{
    public RpgUnityScreenService():base()
    {
        
    }

    public override IList<string> GetNonScreenUIList(GameState gs)
    {
        IList<string> retval = base.GetNonScreenUIList(gs);
        if(retval == null) { retval = new List<string>(); }
        retval.Add("ChatLog");
        return retval;
    }

    public override void RemoveScreen(GameState gs, string screenName, bool instant = false)
    {
        if (UnityScreenService.ForceShowLoadingScreen && screenName == "Loading") { return; }
        base.RemoveScreen(gs, screenName, instant);
    }

}
