using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services.Pelnevik;

namespace Services.Vhorse.Commands
{
    /// <summary>
    /// Adds a newly created full animal to the client's list of owned animals.
    /// </summary>
    public class AddFullAnimalHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "AddFullAnimal";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || res == null) return false;
		
			if(!res.Ok)
			{
				return false;
			}
			
			// Add to the client animal list
			ClientUserAnimalService cu = gs.fact.GetInstance<ClientUserAnimalService>();
			// If Data is not an AnimalFull, a null is passed on to the animal service.
			cu.AddMyFullAnimal(gs, res.Data as AnimalFull);
			
			// All done
			return res.Ok;
		}
    }
}
