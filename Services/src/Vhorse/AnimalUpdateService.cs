/*
 * Runs one animal turn for the current user. It scores finished events, loads the user's animals
 * for the current character, and passes each eligible animal to an IAnimalTurnUpdater chosen by
 * species. It then saves the animals and advances tutorial steps. An animal is skipped if it is
 * tied, owned by someone else, has a negative Age and a tied mother, or lacks breed or species
 * data. A missing updater or a failed update stops the whole turn. Updaters come from a static
 * dictionary that ReflectionService builds once and all instances share.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using Domain;
using Domain.Vhorse;

namespace Services.Vhorse
{
    public class AnimalUpdateService : IAnimalUpdateService
    {
        /// <summary>
        /// Result.Ok mirrors TakeAnimalTurns. When that returns false, nothing is saved, including
        /// animals an updater already changed in memory earlier in the loop.
        /// </summary>
        public Result TakeAnimalTurnComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm))
                return Params.Failure(gs, comm);

            // Events whose finish time has passed are settled on the turn, before the user's
            // animals are loaded, so the turn sees their prize stats.
            gs.fact.GetInstance<VhorseEventService>().ScoreEvents(gs);

            // List of all animals for user
            IAnimalDataService animalServ = gs.fact.GetInstance<IAnimalDataService>();
            IList<Animal> animals = animalServ.LoadUserAnimals(gs, gs.user.DatabaseId,gs.ch.Id);
            

            StringBuilder mess = new StringBuilder();

            
            // Loop through animals
            bool good = TakeAnimalTurns(gs,animals,mess);
            ITutorialService tutServ = gs.fact.GetInstance<ITutorialService>();
            IAnimalService animalServ2 = gs.fact.GetInstance<IAnimalService>();
            if (good)
            {
				// This loop filters differently from TakeAnimalTurns: it skips tied animals and
				// those of another character. Animals passed over for missing breed data are still
				// saved.
				foreach(Animal a in animals)
				{
					if(a.HasFlag(AnimalFlag.Tied)){
						continue;
					}
                    if(a.ChId != gs.ch.Id){
                        continue;
                    }

					int animalLevel = animalServ2.GetLevel(gs, a);

                    // The current tutorial is fetched per animal. Once any animal reaches level 5
                    // (Exp 160 or more) during the feeding step of Learning To Tame, that step is
                    // finished.
                    CharacterTutorial ct = tutServ.GetCurrentTutorial(gs);
                    if(ct != null && ct.TutorialId == Tutorials.LearningToTame
                        && ct.CurrentTutorialStepId == TutorialSteps.FeedingYourAnimal
                        && animalLevel >= 5)
                    {
                        tutServ.FinishCurrentTutorialStep(gs);
                    }

					// save updated animal back to db
					animalServ.Save(gs, a);
				}
            }

            // This is separate from the level check above: it completes any tutorial step that is
            // waiting on this command.
            if (good && tutServ.HaveTutorialCommand(gs) && tutServ.CanPerformTutorialCommand(gs, comm))
            {
                tutServ.FinishCurrentTutorialStep(gs);
            }

            return new Result() { Ok = good, Msg = mess.ToString() };
        }

        /// <summary>
        /// Returns true only if every eligible animal's updater succeeds. The updaters' text is
        /// copied into sb, if given, only after the whole list is done.
        /// </summary>
        public bool TakeAnimalTurns(GameState gs, IList<Animal> animals, StringBuilder sb)
        {
            if (gs == null || gs.user == null || animals == null)
            {
                return false;
            }
            VhorseGameData gameData = gs.data as VhorseGameData;
            if (gameData == null)
            {
                return false;
            }
            
            StringBuilder updateMess = new StringBuilder();
            StringBuilder endMess = new StringBuilder();
            
            // Loop through animals
            foreach (Animal a in animals)
            {
                if (a.HasFlag(AnimalFlag.Tied))
                {
                    continue;
                }
                if(a.OwnerId != gs.user.DatabaseId)
                {
                    continue;
                }

                // Skip if mother is tied
                if (a.Age < 0)
                {
                    // The mother is loaded for each animal with negative Age. A missing mother
                    // does not cause a skip.
                    IAnimalDataService serv = gs.fact.GetInstance<IAnimalDataService>();
                    Animal parent = serv.LoadSimple(gs, a.MotherId);
                    if (parent != null)
                    {
                        if (parent.HasFlag(AnimalFlag.Tied))
                        {
                            
                            continue;
                        }
                    }
                }

                BreedType type = gameData.Get<BreedType>(a.BreedTypeId);
                if (type == null)
                {
                    continue;
                }

                SpeciesType speciesType = gameData.Get<SpeciesType>(type.SpeciesTypeId);
                if (speciesType == null)
                {
                    continue;
                }

                // A species with no registered updater aborts the turn rather than skipping the
                // animal.
                IAnimalTurnUpdater up = GetAnimalUpdater(gs, speciesType.Id);
                if (up == null)
                {
                    return false;
                }

                if (!up.Update(gs, speciesType, type, a, updateMess))
                {
                    return false;
                }

            } // end of animals foreach

            if (sb != null)
            {
                sb.Append(endMess.ToString()+"\n" + updateMess.ToString());
            }
            return true;
        }

        #region SetupTurnUpdaters
        /// <summary>
        /// The dictionary is static, so it is shared across instances and built once. Lookups box
        /// the int species id, so they match only keys stored as int values.
        /// </summary>
        private static IDictionary<object, IAnimalTurnUpdater> _updateDict;
        private IAnimalTurnUpdater GetAnimalUpdater(GameState gs, int speciesTypeId)
        {
            IAnimalTurnUpdater up;

            if (speciesTypeId < 1)
            {
                return null;
            }

            // If gs.fact is unavailable, the dictionary stays null, this call returns null, and
            // the build is retried on the next call.
            if (_updateDict == null)
            {
                if (gs != null && gs.fact != null)
                {
                    ReflectionService serv = gs.fact.GetInstance<ReflectionService>();
                    _updateDict = serv.SetupDictionary<IAnimalTurnUpdater>();
                }
            }

            if (_updateDict == null || !_updateDict.ContainsKey(speciesTypeId))
            {
                return null;
            }
            else
            {
                up = _updateDict[speciesTypeId];
            }
            return up;
        } 
        #endregion

    }
}
