/*
 * Handles the Play and Remove buttons of the current games list, finding the game by the id that
 * follows the prefix in the button's object name. Play sends a LoadGame command, clears all
 * screens and shows Loading. Remove records the game in the list screen's removedList, sends
 * RemoveGame, drops the stub from the character's current games and redraws the list. Ids that
 * match no current game are ignored.
 */
using System;
using Domain;
using UnityEngine;

/// <summary>
/// Callback for taking a turn in a game when a user clicks on it.
/// </summary>
public class CurrentGamesButtonHandler: BaseBehaviour
{
    /// <summary>
    /// On mouse click, take the turn in the adventure
    /// </summary>
    protected override void InnerOnClick(string nm)
    {
        GameObject item = this.transform.gameObject;
        if (item == null || item.name == null)
        {
            return;
        }

        if (gs == null || gs.ch == null || gs.fact == null || gs.ch.CurrentGames == null)
        {
            return;
        }

        // Found by climbing the parents, and it may be null; in that case Remove still sends the
        // command, but nothing is recorded or redrawn.
        CurrentGamesScreenHandler csh = GameObjectUtils.FindInParents<CurrentGamesScreenHandler>(transform.gameObject);
        if (item.name.IndexOf("Play") == 0)
        {
            // Play42 gives the id 42, and Replace removes every Play in the name.
            string gameId = item.name.Replace("Play", "");
            BaseGameStub game = null;

            foreach (BaseGameStub g in gs.ch.CurrentGames)
            {
                if (g.Id == gameId)
                {
                    game = g;
                    break;
                }
            }

            if (game == null)
            {
                return;
            }


            Command c = new Command();
            c.Name = "LoadGame";
            c.SetVar("gameid", game.Id);

            Services.ClientCommandService csvc = gs.fact.GetInstance<Services.ClientCommandService>();
            csvc.GetData(gs, c);

            IScreenService screensvc = gs.fact.GetInstance<IScreenService>();
            screensvc.RemoveAllScreens(gs);
            screensvc.ShowScreen(gs, "Loading", true, null);
        }
        else if (item.name.IndexOf("Remove") == 0)
        {
            string gameName = item.name.Replace("Remove", "");
            BaseGameStub game = null;

            foreach (BaseGameStub g in gs.ch.CurrentGames)
            {
                if (g.Id == gameName)
                {
                    game = g;
                    break;
                }
            }

            if (game == null)
            {
                return;
            }

            if (csh != null)
            {
                if (csh.removedList == null)
                {
                    csh.removedList = new System.Collections.Generic.List<BaseGameStub>();
                }
                csh.removedList.Add(game);
            }

            Command c = new Command();
            c.Name = "RemoveGame";
            c.SetVar("gameid", game.Id);

            Services.ClientCommandService csvc = gs.fact.GetInstance<Services.ClientCommandService>();
            csvc.GetData(gs, c);

            // The local stub is dropped before the redraw below, so the list no longer shows it.
            gs.ch.CurrentGames.Remove(game);
            // Removing the game that is currently loaded also clears its images.
            if (gs.game != null && gs.game.Id == game.Id)
            {
                IGameService gsvc = gs.fact.GetInstance<IGameService>();
                gsvc.ClearGameImages(gs);
            }

            if (csh != null)
            {
                csh.ShowData(csh.StartPos);
            }
        }
    }
}
