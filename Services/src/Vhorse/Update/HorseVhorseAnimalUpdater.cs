using System.Linq;
using System.Text;

using Common;
using Domain;
using Domain.Vhorse;
using Domain.Rpg;
using Services.Rpg;


namespace Services.Vhorse.Update
{	
	// Updates regular animals using animal domain
	public class HorseVhorseAnimalUpdater : IAnimalTurnUpdater, ISetupDictionary
	{
		public HorseVhorseAnimalUpdater()
		{
		}

		// Return the key for the dictionary
		public object GetKey()
		{
			// Key 1 selects this updater for one species type in the updater dictionary.
			return 1;
		}
		
		// Update the animal for one turn
		public bool Update(GameState gs, SpeciesType species, BreedType breed, Animal animal, StringBuilder updateMessage)
		{
			// Only the owner's turn updates an animal, so another player's horses never age on
			// this client.
			if(gs == null || animal == null || species == null || breed == null || gs.user == null || animal.OwnerId != gs.user.DatabaseId) return false;
			
			// Get the data
			VhorseGameData data = gs.data as VhorseGameData;
			if(data == null) return false;
			
			if(updateMessage == null) updateMessage = new StringBuilder();
			
			// Turn off training if set
			animal.RemoveFlags(8);
			
			// Advance age
			animal.Age++;
			
			// Recover energy
			animal.Energy += data.EnergyRegenPerTurn;

            // Months left before retirement at age 30 in years; with 12 turns per year and age 355
            // this gives 5.
            int retireAge = (30 * data.TurnsPerYear) - animal.Age;
			
			// Add more regen for subscribers
			if(gs.user.IsSubscriber(gs))
			{
				// Subscribers get an extra quarter of the regen rate, truncated; a rate of 10 adds
				// 2.
				animal.Energy += (short)(data.EnergyRegenPerTurn / 4);
			}			
			
			// Max it out
			if(animal.Energy > data.MaxAnimalEnergy)
			{
				animal.Energy = data.MaxAnimalEnergy;
			}
			
			// Update message
			if(updateMessage != null && animal.Age >= 0)
			{
				updateMessage.Append(animal.Name + " [" + animal.Id + "] is " + animal.Age + " Mo. old; Energy: " + animal.Energy);
			}
			
			// Retirement!!
			if(retireAge <= 0)
			{
				// Set the price to zero
				animal.Price = 0;
				
				// Remove for sale flag
				if(animal.HasFlag((int)AnimalFlags.ForSale))
				{
					animal.RemoveFlags((int)AnimalFlags.ForSale);				
				}
				
				// Get the animal data service
				IAnimalDataService ads = gs.fact.GetInstance<IAnimalDataService>();
				
				// Set owner to the owner that no one has permission to
				animal.OwnerId = VhorseUserService.RetirementOwnerId;
				
				// Notify
				updateMessage.Append(" \n Has gone to a Happy Retirement!");
			}
			else
			if(retireAge <= 12)
			{
				// Message
				updateMessage.Append(" \n " + retireAge + " month" + (retireAge > 1 ? "s" : "") + " away from retirement");
			}
			
			// Handle gestation - how many months are left?
			if(animal.BreedingVal > 0)
			{
				animal.BreedingVal--;
				
				// Are the babies here yet?
				if(animal.BreedingVal > 0)
				{
					updateMessage.Append(" \n She is " + animal.BreedingVal + " month" + (animal.BreedingVal > 1 ? "s" : "") + " away from giving birth");
				}
				else
				{
					//Babies!
					updateMessage.Append("\n She gave birth!");					
				}
			}
			
			
			// Newline if we are reporting things
			if(animal.Age >= 0)
			{
				updateMessage.Append("\n");
			}
			
			// Done
			return true;
		}

	}
}
