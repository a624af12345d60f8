/*
 * Routes named main-menu buttons to screens through the screen service. OnClick returns true when
 * it handled the click.
 */
using System;
using UnityEngine;
using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services;
using Services.Vhorse;

public class VhorseButtonHandler
{
    public static bool OnClick(GameState gs, string buttonNameIn, System.Object obj = null)
    {
        if (gs == null || gs.fact == null || string.IsNullOrEmpty(buttonNameIn))
        {
            return false;
        }
        IScreenService scrMan = (IScreenService)gs.fact.GetInstance(typeof(IScreenService));

        // Lower-cases the name and strips every "button", so "ButtonPasture" and "pasture" both
        // become "pasture".
        string buttonName = buttonNameIn.ToLower().Replace("button", "");

        if (buttonName == "pasture")
        {
            // Every screen-opening branch needs a logged-in user and returns false without one;
            // only "quit" works without one.
            if (gs.user == null)
            {
                return false;
            }
            scrMan.ShowScreen(gs, "AnimalList", true, "pasture");
            return true;
        }
        if (buttonName == "stables")
        {
            if (gs.user == null)
            {
                return false;
            }
            scrMan.ShowScreen(gs, "AnimalList", true, "stables");
            return true;
        }
        if (buttonName == "ranch")
        {
            if (gs.user == null)
            {
                return false;
            }
            scrMan.ShowScreen(gs, "PlayerShow", true, gs.ch);
            return true;
        }
        if (buttonName == "playerlog")
        {
            if (gs.user == null)
            {
                return false;
            }
            scrMan.ShowScreen(gs, "PlayerLog", true, gs.ch);
            return true;
        }
        if (buttonName == "events")
        {
            if (gs.user == null)
            {
                return false;
            }
            scrMan.ShowScreen(gs, "EventSearch", true, null);
            return true;
        }
        if (buttonName == "guilds")
        {
            if (gs.user == null)
            {
                return false;
            }
            scrMan.ShowScreen(gs, "GuildSearch", true, null);
            return true;
        }
        if (buttonName == "searchanimals")
        {
            if (gs.user == null)
            {
                return false;
            }
            scrMan.ShowScreen(gs, "AnimalSearch", true, null);
            return true;
        }
        if (buttonName == "quit")
        {
            QuitGame(gs);
            return true;
        }
        if (buttonName == "map")
        {
            if (gs.user == null)
            {
                return false;
            }
            // The zone map opens only if it is not already open, zone data is loaded and no zone
            // is being generated. Otherwise control falls through and the click reports false.
            if (!scrMan.IsOpen(gs, "ZoneMap") && gs.zone != null && gs.zd != null &&
                !UnityZoneGenService.GeneratingZone)
            {
                scrMan.ShowScreen(gs, "ZoneMap", true, null);
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Quits the application; the game state is not used.
    /// </summary>
    protected static void QuitGame(GameState gs)
    {
        Application.Quit();
    }
}
