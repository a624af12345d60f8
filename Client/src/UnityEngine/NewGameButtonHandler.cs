/*
 * Starts a new game from the NewGame screen. It takes MatchData from the enclosing
 * NewGameScreenHandler and clears it so it is used once. It then passes it, with the button name,
 * to NewGameService.OnClickNewGame.
 */
using Common;
using Domain;
using Services;
namespace UnityEngine {
	public class NewGameButtonHandler : BaseBehaviour {
        public NewGameButtonHandler()
        {
        }
	    protected override void InnerOnClick(string nm)
        {
            if (gs == null || gs.fact == null) {
                return;
            }
			NewGameScreenHandler ngh = GameObjectUtils.FindInParents<NewGameScreenHandler>(gameObject);
			if(ngh == null) {
				return;
			}
			string matchData = ngh.MatchData;
			ngh.MatchData = string.Empty;
			NewGameService newGameService = gs.fact.GetInstance<NewGameService>();
            newGameService.OnClickNewGame(gs, nm, matchData);
	    }
	}
}
