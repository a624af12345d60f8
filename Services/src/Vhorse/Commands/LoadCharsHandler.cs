using System.Collections.Generic;

using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    /// <summary>
    /// Opens the ranch list screen using the returned characters.
    /// </summary>
    public class LoadCharsHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "LoadChars";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || gs.fact == null || res == null) return false;
			
			// The result is given to the Ranches screen, including null when the type does not
			// match.
			IList<Domain.Character> friends = res.Data as IList<Domain.Character>;
			
			// Show the screen now
			IScreenService serv = gs.fact.GetInstance<IScreenService>();
			serv.ShowScreen(gs, "Ranches", true, friends);
			
			// Well?
			return true;
		}
    }
}
