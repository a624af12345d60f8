/*
 * Closes the "MainMenu" screen on click, but only while a game exists and is not over. Otherwise
 * the menu stays open.
 */
using Common;
using Domain;
using Services;
namespace UnityEngine {
	public class MainMenuCloseHandler : BaseBehaviour {
        public MainMenuCloseHandler()
        {
        }
	    protected override void InnerOnClick(string nm)
        {
            if (gs.fact == null || gs.game == null || gs.game.GameIsOver) {
                return;
            }
            IScreenService screenService = gs.fact.GetInstance<IScreenService>();
            screenService.RemoveScreen(gs, "MainMenu", false);
        }
	}
}
