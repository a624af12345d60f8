/*
 * Applies one training session to an animal and spends level points on its stats. Both work on the
 * Animal in memory, and the command handlers save it through IAnimalDataService. TrainAnimal
 * checks ownership, the daily-trained flag, game data lookups, species match and energy. Only
 * after those checks pass does it raise the Bonus of each trainable stat, set flag 8 and deduct
 * energy. Energy cost, subscriber scaling and extra trains are derived from VhorseGameData fields.
 * GetTrainingCost signals failure with the EnergyCostError sentinel, which callers must test for.
 */
using System;
using System.Collections.Generic;
using Domain.Vhorse;
using Domain;

namespace Services.Vhorse
{
	public class AnimalTrainingService : IService
	{
		public const string BaseStatNamePrefx = "Base";
		/// <summary>
		/// A sentinel returned by GetTrainingCost when no cost can be computed. A real cost equal
		/// to this value is treated as an error too.
		/// </summary>
		public const int EnergyCostError = 10000;
        public Result TrainAnimalComm(GameState gs, Command comm)
        {
            if (Common.Params.Bad(gs, comm))
                return Common.Params.Failure(gs, comm);

            long animalId = comm.GetLong("animalid");
            int trainingTypeId = comm.GetInt("trainingtypeid");

			//Save animal to database
			IAnimalDataService ads = gs.fact.GetInstance<IAnimalDataService>();
            Animal animal = ads.LoadSimple(gs, animalId);
            if (animal == null || animal.OwnerId != gs.user.DatabaseId)
            {
                return new Result("This is not your animal", true);
            }

            // TrainAnimal only changes the animal in memory, so the save below is what persists a
            // successful session.
            int trainResult = this.TrainAnimal(gs, animal, trainingTypeId);
			if (trainResult == 0)
			{
				ads.Save(gs,animal);
			}
			else
			{
				return new Result("Failed to train animal", false);
			}
			
			//Process tutorial
			ITutorialService ts = gs.fact.GetInstance<ITutorialService>();
			// The tutorial step advances only after a successful, saved training, and only if the
			// command fits the current step.
			if (ts.HaveTutorialCommand(gs))
			{
			if (ts.CanPerformTutorialCommand(gs,comm))
			{
				ts.FinishCurrentTutorialStep(gs);
			}
			}
			return new Result("Ok", true){ Data = animal };
		}
		
		public int TrainAnimal(GameState gs, Animal animal, int trainingTypeId)
		{
			// The return codes are 0 for success and 1 to 9 for the checks below, in order. The
			// caller only tests for 0.
			if (gs == null || gs.user == null || animal == null || gs.user.DatabaseId != animal.OwnerId)
			{
				return 1;
			}
			
			//If animal has been trained already today, should not be able to train another time
			if (animal.HasFlag(8))
			{
				return 2;
			}
			
			VhorseGameData ggd = gs.data as VhorseGameData;
			if (ggd == null)
			{
				return 3;
			}
			BreedType bt = ggd.Get<BreedType>(animal.BreedTypeId);
			if (bt == null)
			{
				return 4;
			}
			ClassType ct = ggd.Get<ClassType>(bt.VhorseClassTypeId);
			if (ct == null)
			{
				return 5;
			}
			AnimalTrainType att = ggd.Get<AnimalTrainType>(trainingTypeId);
			if (att == null || att.StatTrainAmounts == null)
			{
				return 6;
			}
			//Make sure species linkage is ok
			if (att.SpeciesTypeId != animal.SpeciesTypeId)
			{
				return 7;
			}

            //Check energy availability in a separate fucntion
            if (!this.HasEnoughTrainingEnergy(gs, animal, trainingTypeId))
			{
				return 8;
			}
			//Check for scaling based on character - subscribers should get some bonus scaling
			float userScaling = this.GetUserTrainScaling(gs,trainingTypeId);
			
			if (ggd.AnimalStatTypes == null)
			{
				return 9;
			}
			foreach (AnimalStatType ast in ggd.AnimalStatTypes)
			{
				//try getting the modifiers for this trainer, animal type, and training type - default if not found
				AnimalStatTrainAmount tradj = att.GetTrainAmount(ast.Id);
				// Stats that this training type does not list are left unchanged.
				if (tradj == null)
				{
					continue;
				}
				
				//try getting the stat for this animal breed type - could be the wrong breed type
				BreedStat btstat = bt.GetStat(ast.Id);
				BreedStat ctstat = ct.GetStat(ast.Id);

                float baseAmount = ggd.BaseTrainAmount + tradj.Bonus;
                float scaleAmount = 1 + tradj.Scale;

				AnimalStat animalStat = animal.GetStat(ast.Id);
                if (animalStat == null)
                {
                    continue;
                }
                //check to see if the animal has a max stat of zero - skip the stat if so
                float animaltotal = animalStat.Base + animalStat.Bonus;
				float animalbase = animalStat.Base;
                // A stat whose total or base is below 1 is skipped, so the divisions by
                // animaltotal below never divide by zero.
                if (animaltotal < 1.0f || animalbase < 1.0f)
                {
                    continue;
                }
				//animaltotal now becomes max of total or animal base
                animaltotal = Math.Max(animaltotal,animalbase);

                // The default of 50 applies when the breed has no entry for this stat. A class
                // entry adds its BaseValue on top.
                float btBaseValue = 50.0f;
                //add bonus stats from breed stat and class stat and scale
                if (btstat != null)
				{
                    baseAmount += btstat.TrainingBonus;
                    scaleAmount += btstat.TrainingScale;
                    btBaseValue = btstat.BaseValue;
				}
                
				if (ctstat != null)
				{
                    baseAmount += ctstat.TrainingBonus;
                    scaleAmount += ctstat.TrainingScale;
                    btBaseValue += ctstat.BaseValue;
				}
				
                //figure out a base stat to use. The idea is the stat should increase a lot more if under actual base...
                //slightly different base scaling for things lower than base to make it easier
                float statbase = animalbase / animaltotal;

                float normalizedbase = btBaseValue / animaltotal;
                
				// For example, with Base 40, Bonus 10, no breed or class stat, baseAmount 2,
				// scaleAmount 1.5 and userScaling 1: statbase is 0.8 and normalizedbase is 50/50 =
				// 1, so Bonus rises by 2 × 1.5 × 0.8 × 1 = 2.4.
				float statInc = baseAmount * scaleAmount * statbase * normalizedbase * userScaling;
                float statVal = animaltotal + statInc;

                animalStat.Bonus += statInc;
			}

			// The flag and the energy cost are applied only after every stat has been updated, so
			// a failed check leaves the animal unchanged.
			animal.AddFlags(8);
			this.RemoveTrainingEnergy(gs,animal,trainingTypeId);

			return 0;
		}
		
		//Get user training scaling
		public float GetUserTrainScaling(GameState gs, int trainingTypeId)
		{
			float result = 1.0f;
			if (gs == null)
			{
				return result;
			}
			VhorseGameData ggd = gs.data as VhorseGameData;
			if (ggd == null)
			{
				return result;
			}
			
			if (gs.user != null)
			{
				if (gs.user.IsSubscriber(gs))
				{
					// The subscriber bonus is added to the multiplier. For example, a bonus of
					// 0.25 gives 1.25.
					result = result + ggd.SubscriberTrainBonusPercent;
				}
			}
			return result;
		}
		
		//Get max training for a user
		public int GetMaxNumTrains(GameState gs)
		{
			if (gs == null)
			{
				return 0;
			}
			VhorseGameData ggd = gs.data as VhorseGameData;
			if (ggd == null)
			{
				return 0;
			}
			int result = ggd.TrainsPerDay;
			VhorseCharacter ch = gs.ch as VhorseCharacter;
			VhorseUser user = gs.user as VhorseUser;
			// The extra trains apply only when both the character and the user have the
			// Vhorse-specific types.
			if (ch != null && user != null)
			{
				if (user.IsSubscriber(gs))
				{
					result = result + ggd.SubscriberExtraTrains;
				}
			}
			return result;
		}

        public int GetTrainingCost(GameState gs, Animal animal, int trainingTypeId)
        {
            int result = EnergyCostError;

            if (gs == null || gs.user == null || animal == null)
                return result;

            VhorseGameData ggd = gs.data as VhorseGameData;
            if (ggd == null)
                return result;

            AnimalTrainType att = ggd.Get<AnimalTrainType>(trainingTypeId);
            if (att == null || att.EnergyCost < 1)
                return result;

            result = att.EnergyCost;
            if (gs.user.IsSubscriber(gs))
            {
                // For example, a cost of 5 with a reduction of 3 gives 2. A reduction of 10 would
                // give -5, which the clamp below raises to 1.
                result -= ggd.SubscriberTrainingEnergyCostReduction;
            }
            if (result < 1)
            {
                result = 1;
            }

            return result;
        }

		public bool HasEnoughTrainingEnergy(GameState gs,Animal animal,int trainingTypeId)
		{
			if (animal == null)
			{
				return false;
			}
			
			int cost = this.GetTrainingCost(gs,animal,trainingTypeId);
			if (cost < 1 || cost == EnergyCostError)
			{
				return false;
			}
			if (cost > animal.Energy)
			{
				return false;
			}
			return true;
		}
		
		public bool RemoveTrainingEnergy(GameState gs,Animal animal,int trainingTypeId)
		{
			if (animal == null)
			{
				return false;
			}
			
			int cost = this.GetTrainingCost(gs,animal,trainingTypeId);
			if (cost < 1 || cost == EnergyCostError)
			{
				return false;
			}
			// Energy never goes below zero. The result is narrowed back to short.
			animal.Energy = (short) Math.Max(0,(animal.Energy - cost));
			return true;
		}
		
		public int AddLevelPoints(GameState gs, Animal animal, int statTypeId, bool saveit)
		{
			if (animal == null || statTypeId <= 0)
			{
				return 1;
			}
			
			IAnimalService aservice = gs.fact.GetInstance<IAnimalService>();
			// The animal's level sets how many points it may spend. Each call uses one point, so
			// LevelPointsUsed must stay below the level.
			int numLevelPointsToUse = aservice.GetLevel(gs,animal);
			
			if (animal.LevelPointsUsed >= numLevelPointsToUse)
			{
                return 2;
			}

			AnimalStat curStat = animal.GetStat(statTypeId);
			if (curStat == null)
			{
				return 3;
			}
			
			//Save new values
			List<AnimalStat> stats = new List<AnimalStat>();
			// The stat list is rebuilt. Each stat with the chosen type id gets 0.25 added to Base,
			// and the others are passed through.
			foreach (AnimalStat s in animal.Stats)
			{
				AnimalStat ns = s;
				if (s.AnimalStatTypeId == statTypeId)
				{
					ns.Base = s.Base + 0.25f;
				}
				stats.Add(ns);
			}
			animal.Stats = stats;
			animal.LevelPointsUsed = animal.LevelPointsUsed + 1;

			if (saveit)
			{
			IAnimalDataService ads = gs.fact.GetInstance<IAnimalDataService>();
			if (ads != null)
			{
				ads.Save(gs, animal);
			}
			}
			
			return 0;
		}
		public Result AddLevelPointsComm(GameState gs, Command comm)
        {
            if (Common.Params.Bad(gs, comm))
                return Common.Params.Failure(gs, comm);

            long animalId = comm.GetLong("animalid");
            int statTypeId = comm.GetInt("stattypeid");

			//Save animal to database
			IAnimalDataService ads = gs.fact.GetInstance<IAnimalDataService>();
            Animal animal = ads.LoadSimple(gs, animalId);
            if (animal == null || animal.OwnerId != gs.user.DatabaseId)
            {
                return new Result("This is not your animal", true);
            }

            int trainResult = this.AddLevelPoints(gs, animal, statTypeId, true);
			// Any nonzero code from AddLevelPoints (1, 2 or 3) maps to the same failure message.
			if (trainResult > 0)
			{
				return new Result("Failed to train animal", false);
			}
			
			return new Result("Ok", true){ Data = animal };
		}
	}
}
