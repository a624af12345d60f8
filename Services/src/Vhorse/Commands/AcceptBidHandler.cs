using System.Linq;

using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services.Pelnevik;

namespace Services.Vhorse.Commands
{
    /// <summary>
    /// Client reaction to the AcceptBid command, where any message means failure.
    /// </summary>
    public class AcceptBidHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "AcceptBid";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || gs.fact == null || res == null) return false;
			
			IScreenService sc = gs.fact.GetInstance<IScreenService>();
			// An empty Msg is what signals a sale, and a null Msg would also take the error
			// branch.
			if(res.Msg != "")
			{
				sc.SetText(gs, "AnimalShow", "ErrorText", " " + res.Msg);	
			}
			else
			{
				// Remove from local user
				Animal a = res.Data as Animal;
				if(a != null)
				{
					// Remmove from user
		 			ClientUserAnimalService cu = gs.fact.GetInstance<ClientUserAnimalService>();
					// The sold animal is dropped from the local list so the client no longer shows
					// it as owned.
					cu.RemoveMyFullAnimalById(gs, a.Id);
				}

				// Show the result
				sc.SetText(gs, "AnimalShow", "ErrorText", "Animal Sold!");
			}
			
			// All done
			return res.Ok;
		}
    }
}
