using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services.Pelnevik;

namespace Services.Vhorse.Commands
{
    /// <summary>
    /// Adds the purchased foundation animal to the client list on success.
    /// </summary>
    public class BuyFoundationPairHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "BuyFoundationPair";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || res == null) return false;
		
			if(!res.Ok)
			{
				return false;
			}
			
			ClientUserAnimalService cu = gs.fact.GetInstance<ClientUserAnimalService>();
			// Only one AnimalFull is read from Data, so a result carrying a list adds null.
			cu.AddMyFullAnimal(gs, res.Data as AnimalFull);
			
			// All done
			return res.Ok;
		}
    }
}
