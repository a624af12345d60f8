/*
 * Starts a new game from the main menu. It shows an ad for the "MainMenu" placement, then opens
 * the "PickSkin" screen with the arguments "0" and "NewGame". It does nothing without a service
 * factory.
 */
using Common;
using Domain;
using Services;
namespace UnityEngine {
	public class MainMenuNewGameButtonHandler : BaseBehaviour {
        public MainMenuNewGameButtonHandler()
        {
        }
	    protected override void InnerOnClick(string nm)
        {
            if (gs.fact == null) {
                return;
            }
            IAdService adService = gs.fact.GetInstance<IAdService>();
            adService.ShowAd(gs, "MainMenu");
            IScreenService screenService = gs.fact.GetInstance<IScreenService>();
            screenService.ShowScreen(gs, "PickSkin", false, new string[] {"0", "NewGame"});
        }
	}
}
