using Common;
using Domain;
using Domain.Vhorse;
using Services.Pelnevik;

namespace Services.Vhorse.Commands
{
    /// <summary>
    /// Client reaction to claiming a free horse, where a null animal means the claim was refused.
    /// </summary>
    public class ClaimFreeAnimalHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "ClaimFreeAnimal";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || res == null) return false;
		
			// Get the animal
			AnimalFull a = res.Data as AnimalFull;
			IScreenService sc = gs.fact.GetInstance<IScreenService>();
			
			// Was a horse refused?	
			// Just show the error message
			if(a == null)				
			{
				// The refusal reason replaces the how-to-play text on the main menu.
				sc.SetText(gs, "MainMenu", "HowToPlayText", " " + res.Msg);
			}
			else
			{				
				// Add to the client animal list
				ClientUserAnimalService cu = gs.fact.GetInstance<ClientUserAnimalService>();
				cu.AddMyFullAnimal(gs, a);
				
				VhorseCharacter me = gs.ch as VhorseCharacter;
				if(me != null)
				{
					// The claimed horse becomes the one being ridden, and a.Data must be set or
					// this line throws.
					me.CurrentRidingAnimalId = a.Data.Id;
				}
				
				// Set success text
				sc.SetText(gs, "MainMenu", "HowToPlayText", "You can go riding now!");
			}		
					
			// All done
			return res.Ok;
		}
    }
}
