/*
 * Handles clicks on the Ranches screen by reading the clicked control's name. "AddNew" checks for
 * a subscription and a three-character limit, then sends CreateChar, closes all screens and sends
 * LoadChars. Names starting with "View" have that prefix removed to get a character id, which
 * drives a global animal search. Names starting with "Change" are for subscribers only: they send
 * LoadCharData for the id, then LoadCurrentUserAnimals, then close all screens. Every action needs
 * a factory and a VhorseRanchesScreenHandler in the parents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Domain;
using Domain.Rpg;
using Services.Rpg;
using Services;
using Common;
using Domain.Vhorse;

/// <summary>
/// Buttons on the Ranches screen; names are "AddNew", or "View" or "Change" followed by a character
/// id.
/// </summary>
public class VhorseRanchesButtonHandler : BaseBehaviour
{

    protected override void InnerOnClick(string nm)
    {
        if (gs.fact == null) return;
        VhorseRanchesScreenHandler RanchesHandler = GameObjectUtils.FindInParents<VhorseRanchesScreenHandler>(this.gameObject);
        // Clicks do nothing unless the button sits under a Ranches screen.
        if (RanchesHandler == null) return;

        IScreenService screenService = gs.fact.GetInstance<IScreenService>();

        if (nm == "AddNew")
        {
            if (!gs.user.IsSubscriber(gs))
            {
                screenService.SetText(gs, "Ranches", "ErrorText", "You must be a subscriber to create new ranches.");
            }
            else if (gs.user.Chars.GetCount() >= 3)
            {
                // Reached when the user already has three or more characters, so a fourth is
                // refused.
                screenService.SetText(gs, "Ranches", "ErrorText", "Currently you can only have 3 ranches.");
            }
            else
            {
                screenService.SetText(gs, "Ranches", "ErrorText", "Creating New Ranch...");
                ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();

                Command cmd = new Command();
                cmd.Name = "CreateChar";
                ccs.GetData(gs, cmd, false);

                // Screens are closed between creating the character and reloading the list, and
                // the commands are sent in that order.
                screenService.RemoveAllScreens(gs, true);

                Command cmdLoad = new Command();
                cmdLoad.Name = "LoadChars";
                ccs.GetData(gs, cmdLoad, false);
                screenService.SetText(gs, "Ranches", "ErrorText", String.Empty);
            }
        }
        else if (nm.Substring(0, 4) == "View")
        {
            // Replace removes every "View" in the name, so "View17" yields the id "17".
            string id = nm.Replace("View", string.Empty);
            IList<QueryParams> qs = new List<QueryParams>();

            // Both filters apply, so the search returns animals owned by this user and tied to the
            // chosen character id.
            qs.Add(new QueryParams("OwnerId", gs.user.DatabaseId, "="));
            qs.Add(new QueryParams("ChId", id, "="));

            IAnimalDataService svcA = gs.fact.GetInstance<IAnimalDataService>();
            svcA.GlobalSearch(gs, qs);
        }
        else if (nm.Substring(0, 6) == "Change")
        {
            if (!gs.user.IsSubscriber(gs))
            {
                screenService.SetText(gs, "Ranches", "ErrorText", "You must be a subscriber to switch rances");
            }
            else
            {
                screenService.SetText(gs, "Ranches", "ErrorText", "Switching Ranches...");
                ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();

                Command cmd = new Command();
                cmd.Name = "LoadCharData";
                // The character data is requested first and the user's animals second, then all
                // screens close.
                string id = nm.Replace("Change", string.Empty);
                // The id is taken from the button name, so "Change17" loads character "17".
                cmd.SetVar("charid", id);
                ccs.GetData(gs, cmd, false);
                screenService.SetText(gs, "Ranches", "ErrorText", String.Empty);

                Command cmd3 = new Command();
                cmd3.Name = "LoadCurrentUserAnimals";
                ccs.GetData(gs, cmd3, false);

                // Screens close only after both load commands have been sent.
                screenService.RemoveAllScreens(gs, true);
            }

        }
    }
}
