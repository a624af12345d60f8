using System.Collections.Generic;

using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    /// <summary>
    /// Opens the friends screen with the returned buddies, whatever the value of Ok.
    /// </summary>
    public class LoadMyBuddysHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "LoadMyBuddys";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || gs.fact == null || res == null) return false;
			
			// A list of another type is passed to the screen as null.
			IList<Buddy> friends = res.Data as IList<Buddy>;
			
			// Show the screen now
			IScreenService serv = gs.fact.GetInstance<IScreenService>();
			serv.ShowScreen(gs, "Friends", true, friends);
			
			// Well?
			return true;
		}
    }
}
