/*
 * Closes the top screen, and when no screen is left open while outside any zone and any active
 * game, returns to the main menu.
 */
using System.Collections.Generic;
using Domain;
using UnityEngine;
using System.Collections;

public class CloseButtonHandler: BaseBehaviour
{
    protected override void InnerOnClick(string nm)
    {
        if (gs.fact == null)
        {
            return;
        }

        IScreenService screenSvc = gs.fact.GetInstance<IScreenService>();

        // The top screen is removed before counting, so the count reflects what remains after this
        // close.
        screenSvc.RemoveTopScreen(gs);

        IList<object> screens = screenSvc.GetShownScreens(gs);
        if (gs.zone == null)
        {
            if (gs.game == null || gs.game.GameIsOver)
            {
                if (screens == null || screens.Count < 1)
                {
                    screenSvc.ShowScreen(gs, "MainMenu", true, null);
                }
            }
        }
    }
}
