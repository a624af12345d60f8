using System.Collections.Generic;

using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    /// <summary>
    /// Opens the bid list for an animal even when the result failed.
    /// </summary>
    public class LoadAnimalBidsHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "LoadAnimalBids";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || gs.fact == null || res == null) return false;
			
			// A failed result or a different type gives null, and the screen gets that null as its
			// data.
			IList<Domain.Vhorse.AnimalBids> bids = res.Data as IList<Domain.Vhorse.AnimalBids>;
			
			// Show the screen now
			IScreenService serv = gs.fact.GetInstance<IScreenService>();
			serv.ShowScreen(gs, "AnimalBids", true, bids);
			
			// Well?
			return true;
		}
    }
}
