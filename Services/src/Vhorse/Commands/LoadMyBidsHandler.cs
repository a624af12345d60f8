using System.Collections.Generic;

using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    /// <summary>
    /// Opens the player's own bids screen, whatever the value of Ok.
    /// </summary>
    public class LoadMyBidsHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "LoadMyBids";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || gs.fact == null || res == null) return false;
			
			// A null here reaches the screen unchanged.
			IList<Domain.Vhorse.AnimalBids> bids = res.Data as IList<Domain.Vhorse.AnimalBids>;
			
			// Show the screen now
			IScreenService serv = gs.fact.GetInstance<IScreenService>();
			serv.ShowScreen(gs, "PlayerBids", true, bids);
			
			// Well?
			return true;
		}
    }
}
