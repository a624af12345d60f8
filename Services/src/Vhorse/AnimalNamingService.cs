/*
 * Renames an animal on command. The name must be 3 to 40 characters, the animal must exist and
 * belong to gs.user, and the new name is saved through IAnimalDataService. NameAnimal applies the
 * same ownership rule and 40-character cap to an animal in memory without saving it, and returns
 * false for a null name.
 */
using Common;
using Domain;
using Domain.Vhorse;

namespace Services.Vhorse
{
    public class AnimalNamingService : IService
    {
        public Result NameAnimalComm(GameState gs, Command comm)
        {
            if(Params.Bad(gs, comm))
                return Params.Failure(gs, comm);
            long animalId = comm.GetLong("animalid");

            if (animalId < 1)
                return new Result("Missing animal id", true);

            string name = comm.GetVar("name");
            // Length is counted in characters. "Bo" (2) is rejected, and names of exactly 3 or 40
            // characters pass.
            if(name == null || name.Length < 3 || name.Length > 40)
            {
                return new Result("Name must be between 3 and 40 characters.",true);
            }

            IAnimalDataService animalData = gs.fact.GetInstance<IAnimalDataService>();
            Animal animal = animalData.LoadSimple(gs, animalId);

            if (animal == null)
            {
                return new Result("That animal doesn't exist", true);
            }

            // Ownership is checked only after the load, so an id that does not exist gets its own
            // message.
            if (animal.OwnerId != gs.user.DatabaseId)
            {
                return new Result("This isn't your animal!", true);
            }

            animal.Name = name;            

            if (animalData.Save(gs, animal))
            {
                return new Result("Animal name changed", true);
            }
            else
            {
                return new Result("Animal name failed to save", true);
            }

        }
        #region NameAnimal
        /// <summary>
        /// There is no 3-character minimum here, so an empty string is accepted and assigned.
        /// </summary>
        public bool NameAnimal(GameState gs,  Animal animal, string AnimalName)
        {
            if (gs == null || gs.user == null || animal == null || gs.user.DatabaseId != animal.OwnerId)
            {
                return false;
            }

            if(AnimalName != null && AnimalName.Length > 40)
            {
                return false;
            }

            if (AnimalName != null)
            {
                animal.Name = AnimalName;
                return true;
            }
            else
            {
                return false;
            }
        } 
        #endregion
    }
}
