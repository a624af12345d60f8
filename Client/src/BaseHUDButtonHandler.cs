/*
 * Routes HUD button clicks by the clicked name to the game UI and screen services. Every branch
 * needs a signed-in user and does nothing without one, and unknown names are ignored.
 */
using Domain;
using UnityEngine;

public class BaseHUDButtonHandler: BaseBehaviour
{
    protected override void InnerOnClick(string nm)
    {
        if (gs == null || gs.fact == null)
        {
            return;
        }

        BaseGame game = gs.game;
        IGameUIHandler xgame = gs.fact.GetInstance<IGameUIHandler>();
        IScreenService scrn = gs.fact.GetInstance<IScreenService>();

        // Passing ends the move through the UI handler, dispatches a HUD event with key team and
        // an empty value, and then prepares replay data for the new game state.
        if (nm == "PassButton")
        {
            if (gs.user == null)
            {
                return;
            }

            if (xgame != null)
            {
                xgame.PassMove(gs, gs.game);
                gs.Dispatch("HUD", new EventData("team", ""));
                xgame.SetupReplayData(gs, gs.game);
            }

            return;
        }
        else if (nm == "ReplayButton")
        {
            if (gs.user == null)
            {
                return;
            }

            xgame.OnReplayTurn(gs, game);
            return;
        }
        else if (nm == "HomeButton")
        {
            if (gs.user == null)
            {
                return;
            }

            // Home and Shop clear every open screen first, while Help opens on top of whatever is
            // shown.
            scrn.RemoveAllScreens(gs);
            scrn.ShowScreen(gs, "MainMenu", false, null);

            return;
        }
        else if (nm == "HelpButton")
        {
            if (gs.user == null)
            {
                return;
            }

            scrn.ShowScreen(gs, "Help", false, null);

            return;
        }
        else if (nm == "RefreshButton")
        {
            if (gs.user == null)
            {
                return;
            }

            // Reloads the current game by sending the same LoadGame command used when a game is
            // opened from the list; with no game loaded it does nothing.
            if (game != null)
            {
                Command c = new Command();
                c.Name = "LoadGame";
                c.SetVar("gameid", game.Id);
                Services.ClientCommandService csvc = gs.fact.GetInstance<Services.ClientCommandService>();
                csvc.GetData(gs, c);
            }
        }
        else if (nm == "ShopButton")
        {
            if (gs.user == null)
            {
                return;
            }

            scrn.RemoveAllScreens(gs);
            scrn.ShowScreen(gs, "Shop", false, null);
        }
    }
}
