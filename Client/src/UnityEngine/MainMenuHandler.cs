/*
 * Sets up the "MainMenu" screen. The close button is shown only while a game exists and is not
 * over. When game data is loaded, the monetization button label is set from the "GetMoney" text
 * with "MoneyName" as its argument.
 */
using Common;
using Domain;
using Services;
namespace UnityEngine {
	public class MainMenuHandler : ScreenHandler {
        public MainMenuHandler()
        {
        }
		public override string GetScreenName()
		{
			return "MainMenu";
		}
        public override void ShowData(object obj = null)
        {
            UITools.SetActive(GetParent(), "CloseButton", gs.game != null);
            GameObject closeButton = GameObjectUtils.FindChild(GetParent(), "CloseButton");
            bool show = true;
            if (gs.game == null || gs.game.GameIsOver) {
                show = false;
            }
            if (closeButton != null) {
				closeButton.SetActive(show);
            }
            if (gs.data != null) {
                SetText("MonetizationButtonLabel", "GetMoney", new string[] {"MoneyName"});
            }
        }
	}
}
