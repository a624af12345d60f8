/*
 * Logs out on click by calling ClientLoginService.OnLogout with an empty string. It does nothing
 * if the game state or its service factory is missing.
 */
using Common;
using Domain;
using Services;
namespace UnityEngine {
	public class LogoutButtonHandler : BaseBehaviour {
        public LogoutButtonHandler()
        {
        }
		protected override void InnerOnClick(string nm)
		{
            if (gs == null || gs.fact == null) {
                return;
            }
            ClientLoginService clientLoginService = gs.fact.GetInstance<ClientLoginService>();
            clientLoginService.OnLogout(gs, string.Empty);
        }
	}
}
