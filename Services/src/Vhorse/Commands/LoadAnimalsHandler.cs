using System.Collections.Generic;

using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    /// <summary>
    /// Replaces the client's owned-animal list with the result.
    /// </summary>
    public class LoadAnimalsHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "LoadAnimals";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || res == null) return false;
		
			if(!res.Ok)
			{
				return false;
			}
			
			// Load animals or set to empty
			IList<AnimalFull> animals = res.Data as IList<AnimalFull>;
			// A missing or mistyped list becomes an empty list, so later readers such as
			// IsGuildMember never meet a stale list.
			if(animals != null)
			{
				gs.fullAnimals = animals;
			}
			else
			{
				gs.fullAnimals = new List<AnimalFull>();
			}
			
			// Well?
			return true;
		}
    }
}
