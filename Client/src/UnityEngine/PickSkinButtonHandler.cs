/*
 * Applies a skin choice from the PickSkin screen. The name of the clicked button's GameObject is
 * matched against the skin names from IGameService. The chosen skin id becomes the enclosing
 * handler's MatchData, and in local games it is also set on the game for handler.teamId. PickType
 * then picks the next step: accept or start a friend match through MatchmakingService and close
 * the top screen, or close the top screen and open handler.NextScreen with the skin id.
 */
using Common;
using Domain;
using Services;
namespace UnityEngine {
	public class PickSkinButtonHandler : BaseBehaviour {
        public PickSkinButtonHandler()
        {
        }
        protected override void InnerOnClick(string nm)
        {
            GameObject btnObj = gameObject;
            if (btnObj == null || btnObj.name == null) {
                return;
            }
            if (gs == null || gs.fact == null) {
                return;
            }
            PickSkinScreenHandler handler = GameObjectUtils.FindInParents<PickSkinScreenHandler>(gameObject);
            if (handler == null) {
                return;
            }
            IGameService gameService = gs.fact.GetInstance<IGameService>();
            var skins = gameService.GetSkinList(gs, gs.game, gs.ch);
            Skin skin = null;
            foreach (Skin skinNow in skins) {
                if (skinNow.Name == btnObj.name)
                {
                    skin = skinNow;
                    break;
                }
            }
            // If the button name matches no skin, nothing happens and MatchData stays as it was.
            if (skin == null) {
                return;
            }
            handler.MatchData = skin.Id.ToString();
            if (skin != null && gs != null && gs.fact != null && gs.game != null && gs.game.GameType == GameRequestType.Local) {
                gameService.SetSkinId(gs, gs.game, skin.Id, handler.teamId);
            }
            MatchmakingService matchService = gs.fact.GetInstance<MatchmakingService>();
            IScreenService screenService = gs.fact.GetInstance<IScreenService>();
            if (handler.PickType == "AcceptMatch") {
                matchService.ClientAcceptFriendMatch(gs, handler.OtherId, handler.MatchData);
                screenService.RemoveTopScreen(gs, false, "AcceptMatch");
            } else if(handler.PickType == "StartMatch") {
                matchService.ClientStartFriendMatch(gs, handler.OtherId, handler.OtherName, handler.MatchData);
                screenService.RemoveTopScreen(gs, false, "StartMatch");
            } else {
                screenService.RemoveTopScreen(gs, false, handler.MatchData);
                screenService.ShowScreen(gs, handler.NextScreen, false, handler.MatchData);
            }
        }
	}
}
