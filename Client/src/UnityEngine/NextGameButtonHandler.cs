/*
 * Shows and runs a "next game" shortcut to another current game where it is the user's turn. Show
 * makes it visible only for friend or random games, only while another team is to move, and only
 * when GetNextGameStub finds a candidate. A click finds that game again and sends a "LoadGame"
 * command with its id. It then clears all screens, shows "Loading" and hides the shortcut. The
 * visible field keeps the last state so the UI is only toggled on changes.
 */
using System;
using Common;
using Domain;
using Services;
namespace UnityEngine {
	public class NextGameButtonHandler : BaseBehaviour {
        /// <summary>
        /// Set by the first Show call and kept from then on. Hide uses it, so a click before any
        /// Show passes null.
        /// </summary>
        private GameObject parent = null;
        /// <summary>
        /// Starts true so that the first Hide really turns the controls off.
        /// </summary>
        private bool visible = true;
        public NextGameButtonHandler()
        {
        }
	    protected override void InnerOnClick(string nm)
        {
			BaseGameStub stub = GetNextGameStub();
			if (stub == null) {
                Hide(parent);
                return;
			}
            if (gs == null || gs.fact == null) {
                Hide(parent);
                return;
            }
            ClientCommandService commandService = gs.fact.GetInstance<ClientCommandService>();
            Command nextGameCommand = new Command();
            nextGameCommand.Name = "LoadGame";
            nextGameCommand.SetVar("gameid", stub.Id);
            // The load command is sent before the screens are swapped for the loading screen.
            commandService.GetData(gs, nextGameCommand, false);
            IScreenService screenService = gs.fact.GetInstance<IScreenService>();
            screenService.RemoveAllScreens(gs, true, false, string.Empty);
            screenService.ShowScreen(gs, "Loading", true);            
            Hide(parent);
        }
        private void Hide(GameObject parent)
        {
            if (!visible) {
                return;
            }
            UITools.SetActive(parent, "NextGameText", false);
            UITools.SetActive(parent, "NextGameButton", false);
            visible = false;
        }
        public void Show(GameObject parentIn)
        {
            // Only the first parent passed in is kept; later calls reuse it.
            if (parent == null) {
                parent = parentIn;
            }
            if (gs == null || gs.user == null || gs.fact == null || gs.ch == null) {
                Hide(parent);
                return;
            }
            BaseGame game = gs.game;
            if (game == null ||
                (game.GameType != GameRequestType.Friend &&
                 game.GameType != GameRequestType.Random)) {
                Hide(parent);
                return;
            }
            BaseTeam curTeam = game.GetTeamById(game.CurrentTeam);
            // The shortcut is hidden when the current team is unknown or when it is the user's own
            // turn in this game.
            if (curTeam == null || curTeam.UserId == gs.user.Id) {
                Hide(parent);
                return;
            }
            if (gs.ch.CurrentGames == null) {
                Hide(parent);
                return;
            }
			BaseGameStub stub = GetNextGameStub();
			if (stub == null) {
                Hide(parent);
                return;
			}
            if (visible) {
                return;
            }            
            UITools.SetActive(parent, "NextGameText", true);
            UITools.SetActive(parent, "NextGameButton", true);
            visible = true;
        }
        /// <summary>
        /// Searches gs.ch.CurrentGames for the next game whose current team belongs to the user,
        /// wrapping around the list. It checks the games after the current one first, then the
        /// games from the start up to it. For example, with five games and the current one at index
        /// 2, it checks 3, 4, 0, 1. If the current game is not in the list, curIndex stays −1, so
        /// the first loop scans every game and the second loop is empty.
        /// </summary>
        private BaseGameStub GetNextGameStub()
        {
            if (gs == null || gs.ch == null || gs.user == null || gs.ch.CurrentGames == null) {
                return null;
            }
            BaseGame game = gs.game;
            if (game == null) {
                return null;
            }
            int curIndex = -1;
            for (int i = 0; i < gs.ch.CurrentGames.Count; i++) {
                BaseGameStub gameStub1 = gs.ch.CurrentGames[i];
                if (gameStub1.Id == game.Id) {
                    curIndex = i;
                    break;
                }
            }
            for (int i = curIndex + 1; i < gs.ch.CurrentGames.Count; i++) {
                BaseGameStub gs2 = gs.ch.CurrentGames[i];
                BaseTeam team1 = gs2.GetTeamById(gs2.CurrentTeam);
                if (team1 != null && team1.UserId == gs.user.Id) {
                    return gs2;
                }
            }
            for (int i = 0; i < curIndex; i++) {
                BaseGameStub gs3 = gs.ch.CurrentGames[i];
                BaseTeam team2 = gs3.GetTeamById(gs3.CurrentTeam);
                if (team2 != null && team2.UserId == gs.user.Id) {
                    return gs3;
                }
            }
            return null;
        }
	}
}
