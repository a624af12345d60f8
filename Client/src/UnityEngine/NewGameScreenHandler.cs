/*
 * Sets up the "NewGame" screen. It stores the text of the passed object as MatchData for
 * NewGameButtonHandler to use, and shows the "HelpText" setting when settings exist.
 */
using Common;
using Domain;
namespace UnityEngine {
	public class NewGameScreenHandler : ScreenHandler {
        public string MatchData = string.Empty;
        public NewGameScreenHandler()
        {
        }
		public override string GetScreenName()
		{
			return "NewGame";
		}
		public override void ShowData(object obj = null)
		{
			MatchData = string.Empty;
			if (obj != null) {
				MatchData = obj.ToString();
			}
            if (gs.settings != null) {
                SetText("HelpText", gs.settings.Find("HelpText"));
            }
		}
    }
}
