/*
 * Prepares the Pelnevik game data for the editor and for play. SetupForEditor wraps the data,
 * factory and settings in a temporary GameState and runs the shared list setup for each type. It
 * then gives starter stats to breeds that have none and fixes item name generator names.
 * SetupForGame builds a state that also carries the repository factory, fills the core animal list
 * through the animal data service, and then hands over to the base setup. Breed skin auto-fill
 * uses selection sampling to give each breed a set number of randomly chosen unowned skins.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Domain.Pelnevik;
using Domain.Vhorse;
using Services.Rpg;
using Common;

namespace Services.Pelnevik
{
    public class PelnevikGameDataService : RpgGameDataService<VhorseGameData>
    {
        public override void SetupForEditor(GameData dataIn, IObjectFactory fact, IGameSettings settings, IRepositoryFactory repoFact)
        {
            GameState gs = new GameState();
            gs.data = dataIn;
            gs.fact = fact;
            gs.settings = settings;


            PelnevikGameData data = dataIn as PelnevikGameData;

            // automatically sort and update ids for given list.

            
            this.SetupDerivedList<PelnevikCurrencyType, CurrencyType>(gs);


            SetupList<EntityType>(gs);
            SetupList<ClassType>(gs);
            SetupList<AnimalStatType>(gs);
            SetupList<AnimalTrainType>(gs);
            SetupList<AnimalMeshType>(gs);
            SetupList<AnimalLayerType>(gs);
            SetupList<AnimalColorType>(gs);
            SetupList<AnimalSkinType>(gs);
            
            SetupList<EventGroupType>(gs);
            SetupList<LocationType>(gs);
            SetupList<ZoneType>(gs);
            SetupList<TextureType>(gs);
            SetupList<EventType>(gs);
            SetupList<AnimalTexture>(gs);


            SetupBasicBreedStats(data);

            FixItemNameGeneratorNames(gs);
        }

        /*
         * assign random basic stat info for starters.
         */
        private void SetupBasicBreedStats(PelnevikGameData data)
        {
            // base is random, between 40 and 59.
            MyRandom rand = new MyRandom();
            foreach (var breedType in data.BreedTypes)
            {
                int numstats = (rand.Next() % 3) + 2;
                
                if (breedType.Stats == null)
                {
                    breedType.Stats = new List<BreedStat>();
                }

                if (data.AnimalStatTypes == null)
                {
                    continue;
                }

                // Only empty stat lists are filled, so running setup again never overwrites or
                // duplicates stats made earlier or by hand.
                if (breedType.Stats.Count > 0)
                {
                    continue;
                }

                foreach (AnimalStatType atype in data.AnimalStatTypes)
                {
                    // Each breed gets one stat for each stat type of its own species; stat types
                    // of other species are skipped.
                    if (atype.SpeciesTypeId != breedType.SpeciesTypeId)
                    {
                        continue;
                    }

                    BreedStat bs = new BreedStat();
                    bs.AnimalStatTypeId = atype.Id;
                    // The base is 40 plus the remainder by 20. For example, Next() returning 1234
                    // gives 1234 % 20 = 14 and a base of 54.
                    bs.BaseValue = (rand.Next()%20) + 40;
                    bs.EventScoreBonus = 0;
                    bs.EventScoreScale = 1;
                    bs.TrainingBonus = 0;
                    bs.TrainingScale = 1;
                    breedType.Stats.Add(bs);
                }
            }
        }


        // need to create a pool of ones that are not marked as wild. (ownerId > 0)
        // and then a random number of skin objects to include for the breed type.
        private void SetupBasicBreedSkins(PelnevikGameData data)
        {
            MyRandom rand = new MyRandom();
            foreach (var breedType in data.BreedTypes)
            {
                int numskins = (rand.Next() % 3) + 2;
                List<AnimalSkinType> available = new List<AnimalSkinType>();

                for (int i = 0; i < data.AnimalSkinTypes.Count; i++)
                {
                    AnimalSkinType ast = data.AnimalSkinTypes[i];
                    // Skins with an OwnerId above zero stay out of the pool, and the pool is
                    // rebuilt for every breed.
                    if (ast.OwnerId > 0)
                    {
                        continue;
                    }
                    available.Add(ast);
                }

                if (breedType.SkinTypes != null && breedType.SkinTypes.Count > 0)
                {
                    // we only try to auto fill it..
                    continue;
                }

                breedType.SkinTypes = new List<BreedSkin>();


                int ct = numskins;
                for (int i = 0; i < available.Count; i++)
                {
                    // Selection sampling: item i is picked when a draw modulo the items still left
                    // falls below the number of picks still wanted, a chance of ct/num. When ct
                    // equals num, every remaining item is taken, and when ct is 0 none are, so the
                    // breed ends with min(numskins, pool size) skins. For example, with a pool of
                    // 5 and ct 3, the first item is picked for remainders 0 to 2.
                    int num = available.Count - i;


                    // if its less.. then its picked.


                    if (rand.Next() % num < ct)
                    {
                        BreedSkin bs = new BreedSkin()
                        {
                            AnimalSkinTypeId = available[i].Id,
                            Chance = MathUtils.FloatRange(0, 1, rand),
                            WildChance = MathUtils.FloatRange(0, 1, rand)
                        };

                        ct = ct - 1;
                        breedType.SkinTypes.Add(bs);
                    }

                    
                    
                }

            }


        }


        public override void SetupForGame(GameData data, IObjectFactory fact, IGameSettings settings, IRepositoryFactory repoFact)
        {
            GameState gs = new GameState();
            gs.fact = fact;
            gs.repoFact = repoFact;
            gs.settings = settings;
            gs.data = data;

            PelnevikGameData vdata = data as PelnevikGameData;

            IAnimalDataService animDataService = fact.GetInstance<IAnimalDataService>();

            if (vdata != null)
            {
                // The list is replaced on each call, so running SetupForGame again does not add
                // the animals twice.
                vdata.CoreAnimalList = new List<Animal>();

                // Animals are loaded by these fixed ids in list order. An id that fails to load is
                // logged as -1 and left out of the list.
                List<long> animalIds = new List<long>() { 4, 3 };
                foreach( long animalId in animalIds)
                {
                    Animal anim = animDataService.LoadSimple(gs, animalId);
                    Console.WriteLine("Animal: " + (anim != null? anim.Id: -1));
                    if (anim != null)
                    {
                        vdata.CoreAnimalList.Add(anim);
                    }
                }
            }

            // The base setup runs only after the core animal list is filled.
            base.SetupForGame(data, fact, settings, repoFact);

        }


        public override IList<string> GetEditorIgnoreFields()
        {
            // A new empty list is returned on each call, so no fields are ignored in the editor.
            List<string> result = new List<string>();

            return result;


        }

        public override void UpdateDataBeforeSave(GameData data)
        {
            base.UpdateDataBeforeSave(data);
            

        

        }
    }
}
