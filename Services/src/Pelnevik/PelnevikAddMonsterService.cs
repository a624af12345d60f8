/*
 * Places animals into a zone as monsters while the zone is built. AddSpecificMonsters picks the
 * source of the animals by zone id: none for zone 5000, the user's ranch or the visited user's
 * ranch for zone 10000, and twenty generated wild animals for any other zone. AddNewAnimalsToZone
 * wraps each animal in a PelnevikMonsterGenData and gives it a position around the zone centre. It
 * then hands the data to the monster generation service and collects each result in gs.rs.
 * SpawnAnimalComm uses the same generation and placement for a single animal on command.
 */
using System;
using System.Collections.Generic;
using Common;
using Domain;
using Domain.Rpg;
using Domain.Pelnevik;
using Domain.Vhorse;
using Services.Vhorse;

namespace Services.Pelnevik
{
  public class PelnevikAddMonsterService : Rpg.AddMonsterService
  {   
    #region Core

    /// <summary>
    /// Overrides the base factory so each placed monster carries the Pelnevik gen data with its
    /// Animal field.
    /// </summary>
    public override Domain.Rpg.MonsterGenData CreateMonsterGenData()
    {
      return new PelnevikMonsterGenData();
    }

        public override void AddSpecificMonsters(
          GameState gs, World world, Zone zone, string charid)
        {
            if (gs == null || gs.user == null || gs.fact == null || gs.repoFact == null || world == null || zone == null)
            {
                return;
            }

            PelnevikCharacter chorse = gs.ch as PelnevikCharacter;

            // get the animal service
            IAnimalDataService animS = gs.fact.GetInstance<IAnimalDataService>();

            bool isRandomAnimalGeneration = false;
            IList<Animal> animals = new List<Animal>();
            if (zone.Id == 5000)
            {
                //animal generation is now done on demand client side
                animals = new List<Animal>();
            }
            else if (zone.Id == 10000)
            {
                // The user's own ranch is shown when the character is not visiting anyone or when
                // the visited id is the user's own.
                if (chorse == null || chorse.VisitingRanchOfThisUserDatabaseId == 0 || chorse.VisitingRanchOfThisUserDatabaseId == gs.user.DatabaseId)
                {
                    animals = animS.LoadUserAnimals(gs, gs.user.DatabaseId, gs.ch.Id);

                    IList<Animal> tmp = new List<Animal>();
                    // Leaves out the animal the character is riding, along with any null entries.
                    foreach (Animal item in animals)
                    {
                        if (item != null && (chorse == null || item.Id != chorse.CurrentRidingAnimalId))
                        {
                            tmp.Add(item);
                        }
                    }
                    animals = tmp;
                }
                else
                {
                    // Visiting another ranch: charid is overwritten with the visited character's
                    // id, and the animal that character rides gets its public view attached.
                    charid = chorse.VisitingRanchOfThisCharId;
                    VhorseCharacterPublicView pview = animS.LoadViewingChar(gs, chorse.VisitingRanchOfThisUserDatabaseId, charid);
                    animals = animS.LoadUserAnimals(gs, chorse.VisitingRanchOfThisUserDatabaseId, charid);

                    IList<Animal> anmls = new List<Animal>();

                    foreach (Animal item in animals)
                    {
                        if (item.Id == pview.Data.CurrentRidingAnimalId)
                        {
                            item.PublicView = pview;
                        }
                        anmls.Add(item);
                    }

                    animals = anmls;
                }
            }
            else // put some wild horses on the homepage and other open places.
            {
                animals = GenerateWorldAnimals(gs, 20);
                isRandomAnimalGeneration = true;
            }

            if (animals == null)
            {
                return;
            }

            // Only generated wild animals are scattered; ranch animals are laid out on the spiral.
            AddNewAnimalsToZone(gs, animals, isRandomAnimalGeneration);
        }

        protected void AddNewAnimalsToZone(GameState gs, IList<Animal> animals, bool spreadHorsesOut)
        {
            if (gs == null || gs.fact == null || gs.zone == null)
            {
                return;
            }

            IMonsterGenService monS = gs.fact.GetInstance<IMonsterGenService>();
            IZoneGenService zonS = gs.fact.GetInstance<IZoneGenService>();

            // Seeded from the clock ticks; the modulo keeps the value within int range.
            Random rand = new Random((int)(DateTime.UtcNow.Ticks % 1000000000L));

            // The centre of the zone, at half its size on each axis.
            float cx = zonS.GetZoneSize(gs) * 0.5f;
            float cz = zonS.GetZoneSize(gs) * 0.5f;
            int i = 0;
            foreach (Animal animal in animals)
            {
                PelnevikMonsterGenData gendata = CreateMonsterGenData() as PelnevikMonsterGenData;
                if (gendata == null)
                {
                    continue;
                }
                gendata.Animal = animal;

                // Radius 200 for scattered placement, 40 for the spiral.
                double r = spreadHorsesOut ? 200.0f : 40.0f;


                // Each animal advances the angle by 0.031 pi radians. Example: zone size 100, i =
                // 10 and r = 40 give an angle near 0.974, so x ≈ 50 + 0.563 × 40 ≈ 72.5 and z ≈ 50
                // + 0.827 × 40 ≈ 83.1.
                double spirally = i * 3.1415926535897931d * 0.031d;
                double cs = Math.Cos(spirally);
                double sn = Math.Sin(spirally);

                float x = (float)(cx + cs * r);
                float z = (float)(cz + sn * r);

                if (spreadHorsesOut)
                {
                    // Scattered animals drop the spiral position and take a random offset in [-r,
                    // r) on each axis, which covers a square around the centre.
                    x = (float)(cx + (2.0 * rand.NextDouble() - 1.0) * r);
                    z = (float)(cz + (2.0 * rand.NextDouble() - 1.0) * r);
                }

                gendata.Level = 1;

                gendata.MonsterTypeId = 1; //no poofs here

                gendata.ZoneTypeId = gs.zone.ZoneTypeId;
                gendata.Rot = 0.0f;
                gendata.Seed = gs.zone.Seed % 1000000 + dice.Next() % 100000000;
                gendata.X = x;
                gendata.Z = z;

                // Each animal becomes one AddMonsterComm call.
                Result r1 = monS.AddMonsterComm(gs, new Command() { Name = "MoveMonster", Data = gendata });
                if (r1 != null && gs.rs != null)
                {
                    gs.rs.AddResult(r1);
                }

                i++;
            }
        }
        

        protected List<Animal> GenerateWorldAnimals(GameState gs, int quantity)
        {
            List<Animal> animals = new List<Animal>();

            if (gs == null || gs.zone == null || gs.user == null)
            {
                return animals;
            }

            AnimalBreedingService breedingService = gs.fact.GetInstance<AnimalBreedingService>();

            // A failed creation is traced and skipped, so fewer animals than quantity can come
            // back.
            for (int i = 0; i < quantity; i++)
            {
                int breedTypeId = breedingService.GetWildCatchBreedTypeId(gs, gs.zone.ZoneTypeId);
                int skinTypeId = 0;

                int speciesTypeId = 1;

                try
                {
                    Animal animal = breedingService.CreateNewAnimal(gs, gs.user.DatabaseId, gs.user.DatabaseId, speciesTypeId, breedTypeId, skinTypeId, 3L, 4L, "");

                    if (animal != null)
                    {
                        animals.Add(animal);

                        // Ids run -100, -200 and so on by list position after the add, which keeps
                        // them negative and distinct within one call.
                        animal.Id = -animals.Count * 100; //need to differentiate them from user animals

                        // Wild animals are created with the user as owner and breeder, and both
                        // are then cleared to 0 here.
                        animal.OwnerId = 0L;
                        animal.BreederId = 0L;
                    }
                }
                catch (Exception ex)
                {
                    LocalTrace.TraceException(ex, "Create Wild Horses");
                }
            }

            return animals;
        }

        #endregion

        public Result SpawnAnimalComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm) || gs.zone == null) return Params.Failure(gs, comm);

            // speciesTypeId stays at 1 when Data is absent. A failed TryParse sets it to 0.
            int speciesTypeId = 1;

            if (comm.Data != null)
                int.TryParse(comm.Data.ToString(), out speciesTypeId);


            int skinTypeId = 0;

            AnimalBreedingService breedingService = gs.fact.GetInstance<AnimalBreedingService>();

            int breedTypeId = breedingService.GetWildCatchBreedTypeId(gs, gs.zone.ZoneTypeId);

            // Only the species comes from the command; the breed follows the zone type and the
            // skin id is 0.
            Animal animal = breedingService.CreateNewAnimal(gs, gs.user.DatabaseId, gs.user.DatabaseId, speciesTypeId, breedTypeId, skinTypeId, 3L, 4L, "");

            if (animal != null)
            {
                List<Animal> animalList = new List<Animal>();

                animalList.Add(animal);

                // A spawned animal is always placed with the scattered layout.
                AddNewAnimalsToZone(gs, animalList, true);

                return new Result() { Ok = true };
            }
            else return new Result() { Ok = false };
        }

    }
}
