using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    /// <summary>
    /// Client reaction to AddBuddy, where the message is shown only on success.
    /// </summary>
    public class AddBuddyHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "AddBuddy";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || res == null) return false;
		
			// Failures are not shown to the player at all.
			if(!res.Ok)
			{
				return false;
			}
			
			if(!string.IsNullOrEmpty(res.Msg))
			{
				IScreenService sc = gs.fact.GetInstance<IScreenService>();
				sc.SetText(gs, "PlayerShow", "ErrorText", res.Msg);			
			}
			
			// All done
			return res.Ok;
		}
    }
}
