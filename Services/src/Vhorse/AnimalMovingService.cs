/*
 * Lets a user ride or move one of their own animals. Both commands read an animal id from the
 * command, load the animal and refuse it unless the logged-in user owns it. Riding also checks age
 * and breed height, records the animal as the character's mount, queues a client update and saves
 * the character's appearance. Moving either relinks the animal to the current character or toggles
 * its tied flag, then saves the animal.
 */
using System.Collections.Generic;
using Domain;
using Domain.Vhorse;

namespace Services.Vhorse
{
    public class AnimalMovingService : IService
    {
        /// <summary>
        /// Sets the character's ridden animal and saves its look; failures here return false as the
        /// second argument.
        /// </summary>
        public Result RideAnimalComm(GameState gs, Command comm)
        {
            if (Common.Params.Bad(gs, comm))
                return Common.Params.Failure(gs, comm);
            long animalId = comm.GetLong("animalid");

            if (animalId < 1)
            {
                return new Result("Missing animal id", false);
            }
            IAnimalDataService animalData = gs.fact.GetInstance<IAnimalDataService>();
            Animal animal = animalData.LoadSimple(gs, animalId);

            if (animal == null)
            {
                return new Result("Missing animal", false);
            }
            // Ownership is checked against the user, not the character, so any of the user's
            // animals can be ridden whatever character it is linked to.
            if (animal.OwnerId != gs.user.DatabaseId)
            {
                return new Result("This isn't your animal", false);
            }

            VhorseGameData gameData = gs.data as VhorseGameData;
            if (gameData == null)
            {
                return new Result("Missing game data", false);
            }
            BreedType type = gameData.Get<BreedType>(animal.BreedTypeId);
            // Both the age minimum and the breed's height minimum must be met.
            if (animal.Age < AnimalConstants.MinRidingAge || type.Height < AnimalConstants.MinRidingHeight)
            {
                return new Result("Animal is too small or young to ride", false);
            }

            VhorseCharacter ch = gs.ch as VhorseCharacter;
            if (ch == null)
            {
                return new Result("Not correct game to ride animals", false);
            }
            // Set before the update command and appearance save so both reflect the new mount.
            ch.CurrentRidingAnimalId = animalId;

            Dictionary<string, string> updateParams = new Dictionary<string, string>();
            updateParams["animalid"] = animalId.ToString();
            // The character's public view is attached to the animal, so the animal returned in the
            // result carries the rider's look.
            VhorseCharacterPublicView view = ch.ViewingChar;
            animal.PublicView = view;
            ch.AddUpdateCommand("RideAnimal", null, updateParams);

            // The result data pairs the character id with the animal; this object is what the
            // client receives on success.
            VhorseMonsterGenData gen = new VhorseMonsterGenData();
            gen.Id = ch.Id;
            gen.Animal = animal;

            VhorseCharacterService chServ = gs.fact.GetInstance<VhorseCharacterService>();
            // Assigning gs.ch before the save makes sure the appearance save sees this character.
            // If the service is not available, the appearance is not saved but the ride still
            // succeeds.
            if (chServ != null)
            {
                gs.ch = ch;
                chServ.SaveCharacterAppearance(gs);
            }

            ITutorialService tserv = gs.fact.GetInstance<ITutorialService>();
            // Advances the tutorial only when it currently waits for this command.
            if(tserv.HaveTutorialCommand(gs)&&tserv.CanPerformTutorialCommand(gs,comm))
            {
                tserv.FinishCurrentTutorialStep(gs);
            }

            IGameService gserv = gs.fact.GetInstance<IGameService>();
            return new Result() { Ok = true, Data = gen };
        }
        #region MoveAnimal
        public Result MoveAnimalComm(GameState gs, Command comm)
        {
            if(Common.Params.Bad(gs, comm))
                return Common.Params.Failure(gs, comm);
            long animalId = comm.GetLong("animalid");

            if (animalId < 1)
                return new Result("Missing animal id", false);

            IAnimalDataService animalData = gs.fact.GetInstance<IAnimalDataService>();
            Animal animal = animalData.LoadSimple(gs, animalId);

            if (animal == null)
            {
                return new Result("That animal doesn't exist",false);
            }

            if (animal.OwnerId != gs.user.DatabaseId)
            {
                return new Result("This isn't your animal!",false);
            }

            // Moving an animal to the character it is already with toggles the tied flag instead
            // of moving it.
            if (animal.ChId == gs.ch.Id)
            {
                // Worked case: an untied animal already with this character becomes tied, and
                // sending the same command again unties it.
                if (animal.HasFlag(AnimalFlag.Tied))
                {
                    animal.RemoveFlags(AnimalFlag.Tied);
                }
                else
                {
                    animal.AddFlags(AnimalFlag.Tied);
                }
            }
            else
            {
                // Moving it to another character leaves its tied flag unchanged.
                animal.ChId = gs.ch.Id;
            }
                        
            // Unlike the ride failures, the second Result argument here is true on success and
            // false on failure.
            if (animalData.Save(gs,animal))
            {
                return new Result("Animal Moved",true);
            }
            else
            {
                return new Result("Animal failed to move",false);
            }

        }
        /// <summary>
        /// Only validates: true when state, user and animal are present and the user owns the
        /// animal; it changes nothing itself.
        /// </summary>
        public bool MoveAnimal(GameState gs, Animal animal)
        {
            if (gs == null || gs.user == null || animal == null || gs.user.DatabaseId!=animal.OwnerId)
            {
                return false;
            }
            return true;

        } 
        #endregion
    }
}
