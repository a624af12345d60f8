/*
 * Creates, names and stores new animals, and runs the game commands that produce them: wild
 * catches, foundation pair purchases, breeding and the first free animal. CreateNewAnimal is the
 * core. It checks the inputs, calls GetNewAnimalSkinId once per layer type to pick coat textures,
 * builds a colour name from those layers, and derives suitabilities and stats from breed data and
 * parents. The command handlers first validate through the string-returning error helpers, where
 * an empty string means allowed. They then call CreateNewAnimal, save the result through
 * IAnimalDataService, reload it as an AnimalFull and return that in a Result. CreateNewAnimal
 * reports failure by returning an Animal with Id -1 and the reason in Name, so every caller must
 * test the Id before saving. All random choices draw from the one static breedRandom, and currency
 * quantities limit wild catches, foundation purchases and breedings for non-subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Vhorse;
using Services;
using Common;
using Services.Vhorse.ClientServer;

namespace Services.Vhorse
{
	/// <summary>
	/// Holds no instance state; every instance method takes the GameState and reads user,
	/// character, game data and services from it.
	/// </summary>
	public class AnimalBreedingService : IService
	{
		////////////////// Constants //////////////////
		public const int TurnsPerYear = 12;
        public const int DefaultAnimalTextureId = 28; // Brown Texture
		public const int DefaultNoTexture = 11; // None Texture
        public const int DefaultBreedTypeId = 1; // Thoroughbred
        /// <summary>
        /// Reserved parent ids. Passing 3 and 4 to CreateNewAnimal creates a wild animal and
        /// passing 1 and 2 creates a foundation animal; in both cases no real parents are bred. Any
        /// other combination needs two real parents.
        /// </summary>
        public const int FoundationMotherId = 1;
        public const int FoundationFatherId = 2;
        public const int WildMotherId = 3;
        public const int WildFatherId = 4;
        /// <summary>
        /// MinFoalAge is the starting age of animals made without parents. BirthFoalAge is the
        /// starting age of bred foals: -12, the negative of Pregduration, while the mother's
        /// BreedingVal is set to Pregduration. MinBreedingAge is the age GetOneAnimalBreedError
        /// requires.
        /// </summary>
        public const int MinFoalAge = 24;
        public const int Pregduration = 12;
        public const int BirthFoalAge = -12;
        public const int MinBreedingAge = 36;

        //////////public helpers///////////////
        public static Boolean HasNoParents(long horseId)
        {
            // True for any of the four reserved ids. CreateNewAnimal uses it to reject a pair that
            // mixes one reserved id with a real parent.
            return (horseId == FoundationMotherId || horseId == FoundationFatherId ||
                    horseId == WildMotherId || horseId == WildFatherId);
        }
        /// <summary>
        /// Shared by all instances and calls; every coat, breed, sex, suitability and stat roll in
        /// this class draws from it.
        /// </summary>
        public static MyRandom breedRandom = new MyRandom();
        /// <summary>
        /// Returns the texture id for one layer (LayerId) of a new animal. Order: a requested skin
        /// the user may use; hard-coded breed and layer overrides; then a weighted pick from parent
        /// textures, or from textures matching the breed's skin types. hasblack is a value
        /// parameter, so changes made here affect only this call, and any missing game data yields
        /// DefaultAnimalTextureId.
        /// </summary>
        public int GetNewAnimalSkinId(GameState gs, int newBreedTypeId, int newAnimalSkinId, int motherTexture, int fatherTexture, int LayerId, int baseid, int maneid, int hasblack)
        {
			if (gs == null)
			{
                return AnimalBreedingService.DefaultAnimalTextureId;
			}
			VhorseGameData data = gs.data as VhorseGameData;
			if (data == null)
			{
				return AnimalBreedingService.DefaultAnimalTextureId;
			}
			BreedType breedType = data.Get<BreedType>(newBreedTypeId);
			if (breedType == null)
			{
				return AnimalBreedingService.DefaultAnimalTextureId;
			}
			// A requested skin is returned only if it exists and is owned by the current user or
			// by no one (OwnerId 0); otherwise selection falls through to the random logic.
			if (newAnimalSkinId > 0)
			{
				AnimalSkinType skin = data.Get<AnimalSkinType>(newAnimalSkinId);
                if (skin != null && (skin.OwnerId == gs.user.DatabaseId || skin.OwnerId == 0))
                {
                    return newAnimalSkinId;
                }
            }
			// get the base color for this breed
			int colorTypeId = breedType.AnimalColorTypeId;
            // start adding to the list of possible skin textures for this breed
			IList<BreedSkin> list = new List<BreedSkin>();
			// parents affect color
			if (motherTexture > 0 && fatherTexture > 0)
			{
				if (motherTexture > 0)
				{
					list.Add( new BreedSkin { Chance = 4f, AnimalSkinTypeId = motherTexture });
				}
				if (fatherTexture > 0)
				{
					list.Add( new BreedSkin { Chance = 4f, AnimalSkinTypeId = fatherTexture });
				}
				AnimalTexture motherPartTexture = data.Get<AnimalTexture>(motherTexture);
				AnimalTexture fatherPartTexture = data.Get<AnimalTexture>(fatherTexture);

				if (motherPartTexture.AnimalColorTypeId == fatherPartTexture.AnimalColorTypeId)
				{
					colorTypeId = motherPartTexture.AnimalColorTypeId;
				}
                else
                {
                    // For parents of different colour types: 85% of the time a parent's colour
                    // wins, split evenly, so each parent's colour has a 42.5% chance. The other
                    // 15% keeps the breed's AnimalColorTypeId.
                    if (MathUtils.FloatRange(0, 1, breedRandom) < .85f) // adds chance for original color
                    {
                        if (MathUtils.FloatRange(0, 1, breedRandom) < .5f) // which parent wins close call
                        {
                            colorTypeId = motherPartTexture.AnimalColorTypeId;
                        }
                        else
                        {
                            colorTypeId = fatherPartTexture.AnimalColorTypeId;
                        }
                    }
                }
			}
			// The breed and layer overrides below return fixed texture ids before any weighting,
			// so they win over parent textures and the breed palette alike.
			if (newBreedTypeId == 108) // Silver Dapple Buckskin
            {
                if (LayerId == 1)
                {
                    return 39; // Buckskin Body
                }
                if (LayerId == 4)
                {
                    return 51; // SilverSocks
                }
                if (LayerId == 5)
                {
                    return 51; // SilverSocks
                }
			}
			if (newBreedTypeId == 55 || newBreedTypeId == 68 || newBreedTypeId == 78) // Spotted Saddle, Appaspot
			{
				if (LayerId == 2) // pinto spot base on the loin
				{
                    return 116; // Snoose Loin Spot
                }
				if (LayerId == 3 && newBreedTypeId != 78) // spots on the Head
				{
                    return 106; //pinto head spot
                }
                // Setting hasblack here only steers the later black legs and mane choice and the
                // colour type 9 weighting within this same call.
                if (newBreedTypeId == 55 || newBreedTypeId == 78) //check if there is black to mix in with pinto spots
                {
                    hasblack = 1;
                }
                if (newBreedTypeId == 78 && LayerId == 4)
			    {
				    return 4; // Pangare
			    }
			}
			if (newBreedTypeId == 107) // Step Pony
            {
                if (LayerId == 4)
                {
                    return 4; // Pangare
                }
			}
            if (newBreedTypeId == 73) // PaintH
            {
                hasblack = 1; // painted horses are black
                if (LayerId == 3)
                {
                    return 116; // Snoose Loin Spot    adds some spots on head
                }
                if (LayerId == 4 || LayerId == 5)
                {
                    return 117;// Spotted body for Paints and Pintos
                }
            }
			if (newBreedTypeId == 56)
			{
				hasblack = 1; // pintos are black
			}


			// Set when any candidate in the parent list is an owned skin (OwnerId above 0). Such a
			// list is exempt from the random discard below.
			bool hasParentTexture = false;
			if (list.Count > 0) 
			{
				foreach (BreedSkin bs in list) 
				{
					AnimalSkinType skin = data.Get<AnimalSkinType>(bs.AnimalSkinTypeId);
					if (skin != null && skin.OwnerId > 0)
					{
						hasParentTexture = true;
						break;
					}
				}
			}

			// Appy horses have no white spot variations, private breeds bypass
			if (LayerId == 3 && newBreedTypeId == 35)
			{
				return 116;
            }
		    // Appy horses have no white spot variations, private breeds bypass
            else if (LayerId == 3 && newBreedTypeId == 65 && MathUtils.FloatRange(0, 1, breedRandom) < .51f)
			{
                return 116;
            }
		    // Breeding Chance for No Colors
			if (!hasParentTexture && breedRandom.NextDouble() < data.RandomBreedingSkinChance )
			{
				list = new List<BreedSkin>();
			}
			
			// Reached when there were no usable parent textures or they were discarded. A palette
			// is then built from the breed's skin types and the game's texture table.
			if (list.Count < 1)
			{
				// If no list is from the realm or parents, generate a list of color options
				if (breedType.SkinTypes == null)
				{
					return AnimalBreedingService.DefaultAnimalTextureId;
				}
				// Legs (4) and manes (5) of a horse marked hasblack are black texture 1 on 98% of
				// rolls.
				if ((LayerId==4 || LayerId == 5) && hasblack == 1)
				{
                    if (MathUtils.FloatRange(0, 1, breedRandom) < .98f) // adds chance for black legs and manes
                    {
                        return 1;
                    }
                }
				// randomly color legs and manes if base color and no parent influence or chosen color
				if (LayerId == 4)  // color legs
				{
                    if (MathUtils.FloatRange(0, 1, breedRandom) < .9f) // adds chance for original color
				    {
					    return baseid;
				    }
				}
				if (LayerId == 5) // make darker manes
				{
                    if (MathUtils.FloatRange(0, 1, breedRandom) < .98f) // adds chance for original color
                    {
					    return maneid;
				    }
				}
				// For these three breeds, leg and mane textures are filtered against colour type
				// 12 instead of the breed colour.
				if (newBreedTypeId == 54 || newBreedTypeId == 47 || newBreedTypeId == 82)
				{
					if (LayerId == 4 || LayerId == 5)
				    {
					    colorTypeId = 12;
				    }
				}
				if (LayerId == 2) //appy spot
                {
                    if (newBreedTypeId == 44 || newBreedTypeId == 45 || newBreedTypeId == 54 || newBreedTypeId == 88)
				    {
					    return 88; // set advanced Splash on barely visible body spot of appys
				    }
				}
				
				list = new List<BreedSkin>();
				// Rebuilds the candidate list from scratch, one pass per breed skin type, each
				// scanning all AnimalTextures.
				foreach (BreedSkin skin in breedType.SkinTypes)
				{
					int testSkinId = skin.AnimalSkinTypeId;
					float sValue = MathUtils.FloatRange(0, 1, breedRandom);
					float cValue = skin.Chance;
                    // On layer 2 the chance used in the gate below is raised by 0.3. A skin chance
                    // of 0.4 becomes 0.7, so that skin passes on 70% of rolls. The later weighting
                    // still uses the unadjusted skin.Chance.
                    if (cValue > 0 && LayerId == 2)
                    {
                        cValue = cValue + .3f; //adjust appy patterns
                    }
                    // On spot and marking layers (2, 3, 6), a skin type id above 2 is dropped when
                    // the roll exceeds its chance. Skins with ids 1 and 2 are always kept, as long
                    // as their chance is positive.
                    if (testSkinId > 2 && (LayerId == 2 || LayerId ==3 || LayerId == 6) && sValue > cValue)
                    {
                        //ignore advanced spots and markings for thoroughbreds to make more clean
					}
					else if (skin.Chance > 0)
					{
						
						foreach (AnimalTexture tex in data.AnimalTextures)
						{
							// AnimalTextures are the color/pattern combinations these are now stored by number
							// these are mixed with a SkinType on a layer via a gene to show variation also stored by number
							int testAnimalSkinTypeId = tex.AnimalSkinTypeId;
                            // Breed 1 never receives colour type 12 textures from the palette.
                            if (newBreedTypeId == 1 && tex.AnimalColorTypeId == 12) //red bay tb
                            {
                            }
                            else if ((testAnimalSkinTypeId == testSkinId || testAnimalSkinTypeId == 0 ) && (LayerId == tex.AnimalLayerTypeId || (LayerId == 4 && tex.AnimalLayerTypeId == 1 || LayerId == 5 && tex.AnimalLayerTypeId == 1)))
							{
                                // On body, leg and mane layers a texture must match colorTypeId,
                                // except that when colorTypeId is 0 any texture with positive
                                // rarity is also accepted.
                                if ((LayerId == 1 | LayerId == 4 | LayerId == 5) && !(colorTypeId == 0 && tex.rarity > 0) && colorTypeId != tex.AnimalColorTypeId)
							    {
							    }
							    else
							    {
								    int id = tex.Id;
								    // The weight is the mean of texture rarity and skin chance:
								    // rarity 0.2 and chance 0.6 give 0.4. On layer 2 with
								    // hasblack, a colour type 9 texture gains 1 and becomes 1.4.
								    float r = (tex.rarity + skin.Chance)/2;
                                    // bump up a bit to make pinto on given base a bit more likely if using both....
                                    if (LayerId == 2 && hasblack == 1 && tex.AnimalColorTypeId == 9)
                                    {
                                        ++r;
                                    }
                                    // Without hasblack, colour type 9 textures outside layers 3
                                    // and 4 are kept but weighted 0.0001, so they are almost never
                                    // picked.
                                    if (hasblack != 1 && tex.AnimalColorTypeId == 9 && LayerId != 3 && LayerId != 4)
                                    {
                                        r = .0001f;
                                    }
						
								    list.Add(new BreedSkin { Chance = r, AnimalSkinTypeId = id });
							    }
							}
						}
					}
				}
			}
			
            // When nothing qualified, spot and marking layers get the explicit none texture. Every
            // other layer gets the default brown.
            if (list.Count < 1)
            {
                if (LayerId == 2 || LayerId == 3 || LayerId == 6) //will not add spot/marking to a base color only horse
                {
                    return AnimalBreedingService.DefaultNoTexture;
                }
			}
			if (list.Count < 1) 
			{
				return AnimalBreedingService.DefaultAnimalTextureId;
			}
			
			// go through the list and get the total of all chances
			float total = 0f;
			float remainder = 0f;
			for (int j = 0; j < 2; j++)
			{
				foreach (BreedSkin newB in list)
				{
					// on the first loop through we get the total of all the chances
					if (j == 0) 
					{
						total += newB.Chance;
					}
					else 
					{
						// on the second loop through it chooses the set of the items based on the chance of each skin type
						remainder -= newB.Chance;
						if (remainder <= 0)
						{
							return newB.AnimalSkinTypeId;
						}
					}
				}
				if (j == 0) 
				{
					// total is the limit, and remainder becomes a random value from 0 to total
					if (total > 0)
					{
						remainder = MathUtils.FloatRange(0, total, breedRandom);
					}
					else
					{
						// A zero or negative total cannot drive the pick, so the default texture
						// is returned.
						return AnimalBreedingService.DefaultAnimalTextureId;
					}
				}
			}
			// Reached only if rounding leaves the remainder just above zero after the last entry.
			return AnimalBreedingService.DefaultAnimalTextureId;
		}
		/// <summary>
		/// Picks a wild breed by the same subtract-the-weights method as GetNewAnimalSkinId.
		/// Candidates are public breeds (PBOwnerId 0) with positive WildCatchChance in the given
		/// zone, where ZoneTypeId 0 accepts every zone. Chances 3 and 1 give the first breed 75% of
		/// picks, and breed id 1 is the fallback.
		/// </summary>
		public int GetWildCatchBreedTypeId(GameState gs, int ZoneTypeId)
		{
			if (gs == null)
			{
				return 1; // quarterhorse
			}
			VhorseGameData data = gs.data as VhorseGameData;
			if (data == null || data.BreedTypes == null)
			{
				return 1; // quarterhorse
			}
			
			float total = 0f;
			float remainder = 0f;
			IList<BreedType> possible = new List<BreedType>();
			
			foreach (BreedType breedType in data.BreedTypes)
			{
                if (breedType.WildCatchChance > 0 && (breedType.ZoneTypeId == ZoneTypeId || ZoneTypeId == 0) && breedType.PBOwnerId == 0)
				{
					possible.Add(breedType);
					total += breedType.WildCatchChance;
				}
			}
			if (total <= 0f)
			{
				return 1; // quarterhorse
			}
			remainder = MathUtils.FloatRange(0, total, breedRandom);
			foreach (BreedType breedType in possible)
			{
				remainder -= breedType.WildCatchChance;
				if (remainder <= 0)
				{
					return breedType.Id;
				}
			}
			return 1; // quarterhorse
		}
		/// <summary>
		/// Allowed only with a character and at least one unit of currency 50000 + speciesTypeId
		/// (species 1 reads currency 50001). That quantity is the per-species allowance that
		/// IncrementCaughtAnimalCount spends.
		/// </summary>
		public bool CanCatchWildAnimal(GameState gs, int speciesTypeId)
		{
			if (gs == null)
			{
				return false;
			}
			
			VhorseCharacter ch = gs.ch as VhorseCharacter;
			if (ch == null)
			{
				return false;
			}

			CurrencyService cur_fact = gs.fact.GetInstance<CurrencyService>();
			int speciesCurrencyTypeId = 50000 + speciesTypeId;
			long count = cur_fact.GetQuantity(gs, speciesCurrencyTypeId);
			if (count < 1)
			{
				return false;
			}
			
			return true;
		}
		/// <summary>
		/// Spends one unit of the species currency, so the allowance goes down. It spends nothing
		/// when the quantity is already zero or less.
		/// </summary>
		public void IncrementCaughtAnimalCount(GameState gs, int speciesTypeId)
		{
			if (gs == null)
			{
				return;
			}

			VhorseCharacter ch = gs.ch as VhorseCharacter;
			if (ch == null)
			{
				return;
			}

			CurrencyService cur_fact = gs.fact.GetInstance<CurrencyService>();
			int speciesCurrencyTypeId = 50000 + speciesTypeId;
			long count = cur_fact.GetQuantity(gs, speciesCurrencyTypeId);
			if (count > 0)
			{

				cur_fact.AddCurrency(gs, speciesCurrencyTypeId, -1,
					0, 0, 0, 0, 
					"CatchAnimalSpecies" + speciesTypeId,
					false, true, true);
			}
		}
        /// <summary>
        /// Outer handler for catching an animal seen in the world room. It queues a copy of the
        /// requested animal as a FindWildAnimal update for the character, applies the free-animal
        /// cap, then runs FindWildAnimalComm inside a try/catch. On success it advances the
        /// tutorial and replaces the wild animal in the room with the caught one. Failure results
        /// are renamed FindWildAnimalInWorld and carry the original request data.
        /// </summary>
        public Result FindWildAnimalInWorldComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            Animal animal = comm.Data as Animal;
            if (animal == null)
            {
                return new Result("No animal found", false)
                {
                    Name = "FindWildAnimalInWorld",
                    Data = comm.Data
                };
            }

			// update current client time
			VhorseCharacter ch = gs.ch as VhorseCharacter;
            if (ch != null)
            {
                Object copied = DomainSerializer.MakeCopy(animal);
                ch.AddUpdateCommand("FindWildAnimal", copied);
            }
			VhorseGameData data = gs.data as VhorseGameData;
			int maxFreeAnimals = data.MaxFreeAnimals;
			// The cap uses >, so a non-subscriber with a MaxFreeAnimals of 5 can still catch with
			// 5 animals and is stopped at 6.
			if (gs.fullAnimals.Count > maxFreeAnimals && !gs.user.IsSubscriber(gs))
			{
				return new Result("You have reached your maximum allowed animals of " + maxFreeAnimals, false)
				{
					Name = "FindWildAnimalInWorld",
					Data = comm.Data
				};
			}

			// The room still knows the wild animal by this id; it is needed afterwards to re-point
			// and remove the room entry.
			long oldId = animal.Id;

			Result result = null;
			try
			{
				result = FindWildAnimalComm(gs, comm);
			}
			catch (Exception ex)
			{
				// An exception becomes a failed Result holding the message and stack trace, and is
				// also traced, so the checks below still run on a non-null result.
				result = new Result(ex.Message + "\n" + ex.StackTrace, false);
                LocalTrace.TraceException(ex, "Find wild animal in world");
			}
			if (result != null && result.Ok && result.Data != null)
			{
				AnimalFull animalNew = result.Data as AnimalFull;
				if (animalNew == null || animalNew.Data == null)
				{

					return new Result("Failed to create new animal", false)
					{
						Name = "FindWildAnimalInWorld",
						Data = comm.Data
					};
				}
				// The tutorial step finishes only if a tutorial command is pending and this
				// command satisfies it.
				ITutorialService tutorial = gs.fact.GetInstance<ITutorialService>();
				if (tutorial.HaveTutorialCommand(gs))
				{
					if (tutorial.CanPerformTutorialCommand(gs, comm))
					{
						tutorial.FinishCurrentTutorialStep(gs);
					}
				}
				VhorseGameRoom room = gs.room as VhorseGameRoom;
                if (room == null)
                {
                    result.Name = "FindWildAnimalInWorld";
                    result.Data = comm.Data;
                    return result;
                }
                // Room references move from the wild id to the saved id. The old entry is then
                // removed, and a SpawnAnimal command for the same species is queued with a delay
                // argument of 3000 so the world gets a replacement.
                room.ReplaceAnimalId(gs, oldId, animalNew.Data.Id);

                if (!result.Ok || result.Data == null)
                {
                    result.Name = "FindWildAnimalInWorld";
                    result.Data = comm.Data;
                }

                VhorseGameRoom roomB = gs.room as VhorseGameRoom;
                if (roomB != null)
                {
                    roomB.RemoveAnimalById(gs, oldId);
                    roomB.AddCommand(gs, "ServerClientId", new Command
                    {
                        Name = "SpawnAnimal",
                        Data = animalNew.Data.SpeciesTypeId
                    }, 3000);
                }
                return result;
			}

            if (result != null)
            {
                result.Name = "FindWildAnimalInWorld";
                result.Data = comm.Data;
            }
			return result;
		}
		/// <summary>
		/// Makes the caught animal. If the requested id is a wild animal in the current room, that
		/// animal is reused with its existing look. Otherwise a fresh animal is generated with the
		/// wild parent ids and a breed from GetWildCatchBreedTypeId over all zones. The animal is
		/// saved under the user and character and reloaded as an AnimalFull, and the species
		/// allowance is spent only after the reload succeeds.
		/// </summary>
		public Result FindWildAnimalComm(GameState gs, Command comm)
		{
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            Animal animal = comm.Data as Animal;
            // The animal caught is the room's own wild animal of that id, else a new wild one.
            VhorseGameRoom worldRoom = gs.room as VhorseGameRoom;
            animal = animal == null || worldRoom == null ? null : worldRoom.FindAnimalById(animal.Id);
            if (animal != null)
            {
                // Reset to 0, matching what CreateNewAnimal returns, before the animal is saved as
                // the user's own.
                animal.Id = 0;
            }
            VhorseCharacter ch = gs.ch as VhorseCharacter;
			if (ch == null)
			{
				
				return new Result("Missing character data", true);
			}
			VhorseGameData data = gs.data as VhorseGameData;
            if (data == null)
            {
                return new Result("Internal game data error", true);
            }
            // A missing or non-positive speciesid is treated as species 1.
            int speciesTypeId = comm.GetInt("speciesid");
            if (speciesTypeId < 1)
            {
                speciesTypeId = 1;
            }

			int maxFreeAnimals = data.MaxFreeAnimals;
			if (gs.fullAnimals.Count > maxFreeAnimals && !gs.user.IsSubscriber(gs))
			{
				return new Result("You have reached your maximum allowed animals of " + maxFreeAnimals, true);
			}
			if (!CanCatchWildAnimal(gs, speciesTypeId))
			{
				return new Result("You can't catch any more wild horses.", true);
			}
			int wildBreedId = GetWildCatchBreedTypeId(gs, 0);
			int randomSkin = 0;
			long oldAnimalId = animal == null ? 0 : animal.Id;
            if (animal == null)
            {
			    animal = CreateNewAnimal(gs, gs.user.DatabaseId, gs.user.DatabaseId,
				    speciesTypeId,  wildBreedId, randomSkin, AnimalBreedingService.WildMotherId, AnimalBreedingService.WildFatherId, "");
            }
            else
            {
                // A reused room animal only changes breeder and owner and gains flag 32; generated
                // animals do not get that flag.
                animal.BreederId = gs.user.DatabaseId;
                animal.OwnerId = gs.user.DatabaseId;
                animal.AddFlags(32);
            }
			// A negative Id is CreateNewAnimal's failure signal, with the reason in Name.
			if (animal.Id < 0)
			{
				return new Result("Name Bad Id: " + animal.Name, true);
			}

            animal.ChId = gs.ch.Id;
			IAnimalDataService dserv = gs.fact.GetInstance<IAnimalDataService>();
			dserv.Save(gs, animal);

			// so we get back a full animal with the correct info
			AnimalFull loaded = dserv.LoadFull(gs, animal.Id);
			
			if (loaded == null)
			{
				return new Result("Error generating new animal", true);
			}
			// Spent last, so any earlier failure leaves the catch allowance untouched.
			IncrementCaughtAnimalCount(gs, speciesTypeId);
			return new Result()
			{
				Msg = "OldId: " + oldAnimalId,
				Ok = true, 
				Name = "FindWildAnimal", 
				Data = loaded
			};
		}
        
		/// <summary>
		/// Builds an unsaved animal. It validates state, species and breed (private breed owner,
		/// complete stats, matching species), then parent ownership, and chooses a mode: wild (no
		/// parents, 50% male), foundation (no parents) or bred from two real parents. Then come
		/// layers, colour name, suitabilities, stats, identity, sex and age. Every failure returns
		/// Id -1 with the reason in Name. In bred mode it saves the mother as pregnant itself.
		/// </summary>
		public Animal CreateNewAnimal(GameState gs, long ownerId, long breederId,
            int speciesTypeId, int breedTypeId, int skinTypeId, long motherId, long fatherId, string sexName)
		{
			if (gs == null || gs.fact == null || gs.repoFact == null)
			{
				return new Animal
				{
					Id = -1,
					Name = "No game state"
				};
			}
			
			VhorseCharacter ch = gs.ch as VhorseCharacter;
			if (ch == null)
			{
				return new Animal
				{
					Id = -1,
					Name = "Missing your character data"
				};
			}
			VhorseGameData data = gs.data as VhorseGameData;
			if (data == null)
			{
				return new Animal
				{
					Id = -1,
					Name = "No game data"
				};
			}
			SpeciesType species = data.Get<SpeciesType>(speciesTypeId);
			if (species == null)
			{
				return new Animal
				{
					Id = -1,
					Name = "No species: " + speciesTypeId
				};
			}
			BreedType breed = data.Get<BreedType>(breedTypeId);
			if (breed == null)
			{
				return new Animal
				{
					Id = -1,
					Name = "No breed: " + breedTypeId
				};
			}
			// A private breed can be created only for its owner.
			if (breed.PBOwnerId != 0)
            {
                if (breed.PBOwnerId != ownerId)
                {
                    return new Animal
                    {
                        Id = -1,
                        Name = "You do not own this private breed"
                    };
                }
            }
			if (!BreedStatsOk(gs, breedTypeId))
			{
				return new Animal
				{
					Id = -1,
					Name = "This breed doesn't have the correct set of stats"
				};
			}
            
			if (breed.SpeciesTypeId != speciesTypeId)
			{
				return new Animal
				{
					Id = -1,
					Name = "Breed " + breedTypeId + " doesn't belong to this species " + speciesTypeId
				};
			}
			IAnimalDataService service = gs.fact.GetInstance<IAnimalDataService>();
			
			// Both parents are loaded even for reserved ids; a null result is allowed for them.
			Animal father = service.LoadSimple(gs, fatherId);
			Animal mother = service.LoadSimple(gs, motherId);
			// The mother must belong to the user unless her id is a reserved one.
			if (mother != null && mother.Id != WildMotherId && mother.Id != FoundationMotherId)
			if (mother.OwnerId != gs.user.DatabaseId)
            {
				return new Animal
				{
					Id = -1,
					Name = "You don't own the mother"
				};
            }
			Animal studParent = null;
			// A father the user does not own is swapped for the matching entry in the character's
			// StudAnimals, if present. He must then carry flag 4 and a positive price, meaning he
			// is listed as a stud. studParent remembers him so he can be removed from the list
			// once the child is built.
			if (father != null && father.Id != FoundationFatherId && fatherId != WildFatherId)
			if (father.OwnerId != gs.user.DatabaseId)
			{
                if (ch.StudAnimals != null)
				{
                    foreach (Animal stud in ch.StudAnimals)
                    {
                        if (stud.Id == father.Id)
                        {
                            father = stud;
                            studParent = stud;
                            break;
                        }
                    }
                }
                if (!father.HasFlag(4) || father.Price <= 0) // no listed stud fee
                {
                    return new Animal
                    {
                        Id = -1,
                        Name = "You don't own the father and it's not a stud"
                    };
                }
            }
			BreedType fdBreed = null;
			BreedType mdBreed = null;
			Animal mommyParent = null;
			Animal daddyParent = null;
			float val = 0f;
			bool hasParents = false;
			// The male chance is BreedingMaleChance, overridden to 0.5 for wild animals.
			float maleChance = data.BreedingMaleChance;
			// Only the exact pairs (3, 4) and (1, 2) skip real parents. Mixed pairs such as
			// foundation mother with wild father fall to the else branch and are rejected there by
			// HasNoParents.
			if (motherId == WildMotherId && fatherId == WildFatherId )
			{
				hasParents = false;
				val = 0f;
				maleChance = .5f;
			}
			else if (motherId == FoundationMotherId && fatherId == FoundationFatherId)
			{
				hasParents = false;
				val = data.BreedingFoundationStatBonusPercent;
			}
			else 
			{
				if (mother == null || father == null)
				{
					return new Animal
					{
						Id = -1,
						Name = "Need parents for this kind of breeding."
					};
				}
				if (HasNoParents(motherId) || HasNoParents(fatherId))
				{
					return new Animal
					{
						Id = -1,
						Name = "Special breeding types require both parents to be marked as such."
					};
				}
				if (mother.SpeciesTypeId != speciesTypeId || father.SpeciesTypeId != speciesTypeId)
				{
					return new Animal
					{
						Id = -1,
						Name = "Mother and Father must be of the same species as the child"
					};
				}
				fdBreed = data.Get<BreedType>(father.BreedTypeId);
				if (fdBreed == null || fdBreed.SpeciesTypeId != speciesTypeId)
				{
					return new Animal
					{
						Id = -1,
						Name = "Father breed was invalid"
					};
				}
				mdBreed = data.Get<BreedType>(mother.BreedTypeId);
				if (mdBreed == null || mdBreed.SpeciesTypeId != speciesTypeId)
				{
					return new Animal
					{
						Id = -1,
						Name = "Mother breed was invalid"
					};
				}
                // BreedingVal above 0 marks a pregnancy, set to Pregduration when a foal is bred.
                if (mother.BreedingVal > 0) // cant breed pregnant mother
                {
                    return new Animal
                    {
                        Id = -1,
                        Name = "Mother is already pregnant"
                    };
                }
				hasParents = true;
				val = 0f;
				maleChance = data.BreedingMaleChance;
				mommyParent = mother;
				daddyParent = father;
			}

            Animal animal = new Animal();
            animal.AnimalLayers = new List<AnimalLayer>();
			// baseid, maneid, hasblack and appy carry results from earlier layers into later
			// GetNewAnimalSkinId calls, so the order of AnimalLayerTypes shapes the coat.
			int baseid = 1;
			int maneid = 1;
			int hasblack = 0;
            int appy = 0; // set if appaloosa rather than pintos
			// Breed 27 is always marked hasblack; any other breed gets it when the roll is above
			// 0.6, a 40% chance.
			if (breedTypeId == 27) // paints dont have white socks mixed in
			{
				hasblack = 1;
			}

			float rnd = MathUtils.FloatRange(0, 1, breedRandom);
			if (rnd > .6f) // 40% chance to be a black instead of base appy
			{
				hasblack = 1;
			}

			VhorseGameData gmd = gs.data as VhorseGameData;
			foreach (AnimalLayerType layer in data.AnimalLayerTypes)
			{
				// Without a parent record both sides pass texture 1, so GetNewAnimalSkinId still
				// takes its two-parent path with texture 1 as both parents' colour.
				int motherLayerOverride = mother == null ? 1 : mother.GetLayer(layer.Id).AnimalTexturesId;
				int fatherLayerOverride = father == null ? 1 : father.GetLayer(layer.Id).AnimalTexturesId;
				int LayerId = layer.Id;
				
				int finalResult = GetNewAnimalSkinId(gs, breedTypeId, skinTypeId, motherLayerOverride, fatherLayerOverride, layer.Id, baseid, maneid, hasblack);
                // Body and layer 2 results feed later layers: colour type 9 turns on hasblack, and
                // colour types above 9 set appy.
                if (layer.Id <3 && finalResult != 0) // need eithier base color or mix of appy and snoose
                {
                    AnimalTexture tmpTexture = gmd.Get<AnimalTexture>(finalResult);
                    if (tmpTexture.AnimalColorTypeId == 9 ) // add some blacks for appy spots
                    {
                        hasblack = 1;
                    }
                    if (tmpTexture.AnimalColorTypeId > 9 ) // so we can fill in webbing for chance to be white leopard w/ appy spots
                    {
                        appy = 1;
                    }
                }
                if (LayerId == 1) // the body get the ID to just make legs/manes color match for speciality breeds
				{
					baseid = finalResult;
				}
                if (LayerId == 4) // the legs get the ID to just make some manes/tails color match for speciality breeds
				{
					maneid = finalResult;
				}
				// Texture 106 on layer 3 is kept only when an earlier layer set appy; otherwise
				// the layer gets the none texture.
				if (LayerId == 3 && finalResult == 106) // 3 is white head spot, 106 is snoose which fills in below nose so off for non appies
                {
                    if (appy == 0)
                    {
                        finalResult = AnimalBreedingService.DefaultNoTexture;
                    }
				}
				//-------------------- add the layer
				AnimalLayer newLayer = new AnimalLayer { AnimalLayerTypeId = layer.Id };
				// the layer now gets the final result of all the different chances
				newLayer.AnimalTexturesId = finalResult;
				/////////////////////////////
				animal.AnimalLayers.Add(newLayer);
			}
			// The colour name comes from the body and leg colour types, and a 0 texture falls back
			// to baseid or maneid. With body colour 7 and legs colour 9 the suffix is "Bay", so a
			// body texture named "Red" gives "Red Bay". A suffix equal to the body name is not
			// repeated.
			int bodyAnimalTextureId = animal.GetLayer(1).AnimalTexturesId;
			if (bodyAnimalTextureId == 0)
			{
				bodyAnimalTextureId = baseid;
			}
			int legsAnimalTextureId = animal.GetLayer(4).AnimalTexturesId;
			if (legsAnimalTextureId == 0)
			{
				legsAnimalTextureId = maneid;
			}
			AnimalTexture bodyAnimalTexture = gmd.Get<AnimalTexture>(bodyAnimalTextureId);
			AnimalTexture legsAnimalTexture = gmd.Get<AnimalTexture>(legsAnimalTextureId);
			int bodyColorId = bodyAnimalTexture.AnimalColorTypeId;
			int legsColorId = legsAnimalTexture.AnimalColorTypeId;
			string anmName = bodyAnimalTexture.Name;
			if (bodyColorId == 7) // chestn
			{
				anmName = "Chestnut";
				if (legsColorId == 9) // bay
				{
					anmName = "Bay";
				}
				if (legsColorId == 3 || legsColorId == 1) // classic or black silver manes and legs
				{
					anmName = "Silver";
				}
				if (legsColorId == 12) // red manes and legs
				{
					anmName = "Flaxen Chestnut";
				}
			}
			if (bodyColorId == 12)
			{
				anmName = "";
				if (legsColorId == 9)
				{
					anmName = "Buckskin";
				}
				if (legsColorId == 3 || legsColorId == 1)
				{
					anmName = "Palomino";
				}
			}
			if (bodyColorId == 13 && legsColorId == 9)
			{
				anmName = "Grulla";
			}
			string retn = bodyAnimalTexture.Name;
			if (retn != anmName)
			{
				retn = retn + " " + anmName;
			}
			// Layer 6 and then layer 3 extend the name when they are not the none texture. Dun,
			// Roan and, on layer 3, Sooty and Dark are appended; other names are prefixed. "Red
			// Bay" with Roan on layer 6 and "Star" on layer 3 becomes "Star Red Bay Roan". A layer
			// 3 name equal to the layer 6 name is skipped.
			string dunname = "";
			int dunAnimalTextureId = animal.GetLayer(6).AnimalTexturesId;
			if (dunAnimalTextureId != AnimalBreedingService.DefaultNoTexture)
			{
				AnimalTexture dunAnimalTexture = gmd.Get<AnimalTexture>(dunAnimalTextureId);
				dunname = dunAnimalTexture.Name;
				if (dunname != "Dun" && dunname != "Roan")
				{
					retn = dunAnimalTexture.Name + " " + retn;
				}
                else
                {
                    retn = retn + " " + dunAnimalTexture.Name;
                }
			}
			int markAnimalTextureId = animal.GetLayer(3).AnimalTexturesId;
			if (markAnimalTextureId != AnimalBreedingService.DefaultNoTexture)
			{
				AnimalTexture markAnimalTexture = gmd.Get<AnimalTexture>(markAnimalTextureId);
				if (markAnimalTexture.Name != dunname)
				{
						if (markAnimalTexture.Name == "Dun" || markAnimalTexture.Name == "Roan" || markAnimalTexture.Name == "Sooty" || markAnimalTexture.Name == "Dark")
						{
							retn = retn + " " + markAnimalTexture.Name;
						}
						else
						{
							retn = markAnimalTexture.Name + " " + retn;
						}
				}
			}
			animal.ColorName = retn;
            animal.AnimalSuitabilities = new List<AnimalSuitability>();
			// One suitability per event group, 0 when the breed has none. With parents that both
			// have a stat under the group id, it is the parents' average; otherwise it is the
			// breed amount. Then a random -2 to 2 is added: parents 6 and 8 give 7, and a roll of
			// 1.3 makes 8.3.
			foreach (EventGroupType eventGroup in data.EventGroupTypes)
			{
				BreedEventSuitability beSuitability = breed.GetSuitability(eventGroup.Id);
				float evalue = 0f;
				if (beSuitability == null)
				{
					evalue = 0f;
				}
				else
				{
					if (hasParents && mother.GetStat(eventGroup.Id) != null && father.GetStat(eventGroup.Id) != null)
					{
						AnimalSuitability momSuitability = mother.GetSuit(eventGroup.Id);
						AnimalSuitability dadSuitability = father.GetSuit(eventGroup.Id);
						float momSuitAmount = momSuitability.SuitabilityAmount;
						float dadSuitAmount = dadSuitability.SuitabilityAmount;
						evalue = ((momSuitAmount + dadSuitAmount)/2);
					}
					else
					{
						evalue = beSuitability.Amount;
					}
					float rSuitability = MathUtils.FloatRange(-2, 2, breedRandom);
					evalue += rSuitability;
				}
				AnimalSuitability suitability = new AnimalSuitability { BreedEventSuitabilityId = eventGroup.Id };
				suitability.SuitabilityAmount = evalue;
				animal.AnimalSuitabilities.Add(suitability);
			}
			animal.Stats = new List<AnimalStat>();
			// Every stat type in the game data must exist on the breed, or the whole creation
			// fails. breedMax keeps the breed base as the reference for the cap below.
			foreach (AnimalStatType statType in data.AnimalStatTypes)
			{
				BreedStat breedStat = breed.GetStat(statType.Id);
				if (breedStat == null)
				{
					return new Animal
					{
						Id = -1,
						Name = "missing breed stat: " + breed.Id
					};
				}
				float breedBase = breedStat.BaseValue;

				float breedMax = breedBase;
				if (statType.BreedingOnlyLooksAtParents)
				{
					breedBase = 0;
				}
				float dadColt = 0f;
				float momFill = 0f;
				float dadbdBase = 0f;
				float mombdBase = 0f;
				float dadMod = 0f;
				float momMod = 0f;
				if (hasParents)
				{
					if (mommyParent != null)
					{
						momFill = mommyParent.GetStat(statType.Id).Curr;
						momMod = mommyParent.GetStat(statType.Id).Bonus;
					}
					if (daddyParent != null)
					{
						dadColt = daddyParent.GetStat(statType.Id).Curr;
						dadMod = daddyParent.GetStat(statType.Id).Bonus;
					}

					BreedStat fdStat = fdBreed.GetStat(statType.Id);
					if (fdStat == null)
					{
						return new Animal
						{
							Id = -1,
							Name = "Father's breed was missing stat " + statType.Id
						};
					}
					dadbdBase = fdStat.BaseValue;
					BreedStat mdStat = mdBreed.GetStat(statType.Id);
					if (mdStat == null)
					{
						return new Animal
						{
							Id = -1,
							Name = "Mother's breed was missing stat " + statType.Id
						};
					}
					mombdBase = mdStat.BaseValue;
					if (statType.BreedingOnlyLooksAtParents)
					{
						breedBase = Math.Max(momFill + dadColt * data.BreedingParentOnlyStatOtherParentContribution, dadColt + momFill * data.BreedingParentOnlyStatOtherParentContribution);
						dadColt = 0f;
						momFill = 0f;
					}
				}
				else
				{
                    // Without parents, a parent-only stat starts from 0 unless a roll below
                    // BreedingParentOnlyStatChance restores the breed base. Other stats already
                    // hold that base.
                    if (MathUtils.FloatRange(0, 1, breedRandom) < data.BreedingParentOnlyStatChance)
					{
                        breedBase = breedStat.BaseValue;
					}
				}
				float finalBonus = 0f;
				if (hasParents)
				{
					if (fdBreed == null)
					{
						return new Animal
						{
							Id = -1,
							Name = "Father breed was missing"
						};
					}
					if (mdBreed == null)
					{
						return new Animal
						{
							Id = -1,
							Name = "Mother breed was missing"
						};
					}
					// each parent's bonus only counts above a quarter of its breed base
					float totalModifier = Math.Max(0, momMod - mombdBase * 0.25f);
					float totalModifier2 = Math.Max(0, dadMod - dadbdBase * 0.25f);
					float totalba = (mdBreed.GetStat(statType.Id).BaseValue + fdBreed.GetStat(statType.Id).BaseValue) / 2;
                    if (totalba > 0)
                        finalBonus = (totalModifier + totalModifier2) / (totalba);
					if (finalBonus > 3.51f)
					{
						finalBonus = 3.51f;
					}
					// With parents, the base is the mean of the two parent breeds' base values,
					// for example 40 and 50 giving 45.
					breedBase = (mombdBase + dadbdBase)/2;
				}
				// Each stat gets a random -0.25 to 0.5 added. A value above 1.8 times the breed
				// base is reset near 1.81 times it: with base 10, 18.4 becomes 18.1 plus a new
				// jitter.
				float baseVal = breedBase + finalBonus;
				baseVal += MathUtils.FloatRange(-.25f, .5f, breedRandom);
				if (baseVal > breedMax * 1.8) //too many 100% stat 
				{
					baseVal = breedMax * 1.81f + MathUtils.FloatRange(-.25f, .5f, breedRandom);
				}
				AnimalStat stat = new AnimalStat();
				stat.AnimalStatTypeId = statType.Id;
				stat.Base = baseVal;
				animal.Stats.Add(stat);
			}
			animal.BreedTypeId = breedTypeId;
			animal.BreederId = breederId;
			animal.OwnerId = ownerId;
			animal.SpeciesTypeId = speciesTypeId;
			animal.MotherId = motherId;
			animal.FatherId = fatherId;
			animal.AnimalSkinId = skinTypeId;
			animal.Energy = data.MaxAnimalEnergy;
			animal.Name = "Unnamed";
			// A non-empty sexName other than "male" in any case sets flag 1, which the breeding
			// checks treat as female. With no name, a roll above maleChance sets flag 1, and
			// maleChance is floored at 0.01.
			if (!string.IsNullOrEmpty(sexName))
			{
				if (sexName.ToLower() != "male")
				{
					animal.AddFlags(1);
				}
			}
			else
			{
				if (maleChance < .01f)
				{
					maleChance = .01f;
				}
				if (MathUtils.FloatRange(0, 1, breedRandom) > maleChance) 
				{
					animal.AddFlags(1);
				}
			}
			// Id 0 marks an animal not yet stored; callers save it to obtain an id.
			animal.Id = 0;
			// A borrowed stud is used once: it leaves the character's StudAnimals when the child
			// is built.
			if (studParent != null)
		    {
				if (ch.StudAnimals != null)
				{
					foreach (Animal stud in ch.StudAnimals)
					{
						if (stud.Id == studParent.Id)
						{
							ch.StudAnimals.Remove(stud);
							break;
						}
					}
				}
            }
			// In bred mode the mother is saved with BreedingVal 12 and the foal starts at age -12.
			// Wild and foundation animals start at 24.
			if (hasParents)
			{
				if (mother != null)
				{
					mother.BreedingVal = AnimalBreedingService.Pregduration; // 12
					service.Save(gs, mother);
				}
				animal.Age = AnimalBreedingService.BirthFoalAge; // -12
			}
			else
			{
				animal.Age = AnimalBreedingService.MinFoalAge; // 24
			}
			return animal;
		}
		
		/// <summary>
		/// A breed is complete when it has at least one stat, covers every stat type of its own
		/// species, and has no stat whose type is unknown or belongs to another species.
		/// </summary>
		public bool BreedStatsOk(GameState gs, int breedTypeId)
		{
			if (gs == null)
			{
				return false;
			}
			VhorseGameData data = gs.data as VhorseGameData;
			if (data == null)
			{
				return false;
			}
			
			BreedType breedType = data.Get<BreedType>(breedTypeId);
			if (breedType == null)
			{
				return false;
			}
			if (breedType.Stats == null || breedType.Stats.Count < 1)
			{
				return false;
			}
			if (data.AnimalStatTypes == null || data.AnimalStatTypes.Count < 1)
			{
				return false;
			}
			
			// Check we have all stats
			bool hasAll = true;
			int cnt = 0;
			foreach (AnimalStatType aType in data.AnimalStatTypes)
			{
				if (aType.SpeciesTypeId != breedType.SpeciesTypeId)
				{
					continue;
				}
				cnt++;
				BreedStat bstat = breedType.GetStat(aType.Id);
				if (bstat == null)
				{
					hasAll = false;
					break;
				}
			}
			if (cnt < 1)
			{
				return false;
			}
			if (!hasAll)
			{
				return false;
			}
			// Check for not getting extra stats from other breeds
			bool goodStatsForBreed = true;
			foreach (BreedStat bs in breedType.Stats)
			{
				AnimalStatType sType = data.Get<AnimalStatType>(bs.AnimalStatTypeId);
				if (sType == null || sType.SpeciesTypeId != breedType.SpeciesTypeId)
				{
					goodStatsForBreed = false;
					break;
				}
			}
			if (!goodStatsForBreed)
			{
				return false;
			}
			
			return true;
			
		}
		
		/// <summary>
		/// An empty string means the foundation pair may be bought. It needs the free-animal cap to
		/// allow it (or a subscription) and one unit of currency 100000.
		/// </summary>
		public string GetFoundationPairBuyError(GameState gs)
		{
			if (gs == null || gs.ch == null || gs.fact == null)
			{
				return "Data setup error";
			}
						
			VhorseGameData vdata = gs.data as VhorseGameData;
			if (vdata == null)
			{
				return "Data is missing";
			}
            int maxFreeAnimals = vdata.MaxFreeAnimals;
			if (gs.fullAnimals.Count > maxFreeAnimals && !gs.user.IsSubscriber(gs))
			{
				return "You have reached your maximum allowed animals of " + maxFreeAnimals;
			}
			CurrencyService cur_fact = gs.fact.GetInstance<CurrencyService>();
			if (!cur_fact.HasEnoughCurrency(gs, 100000, 1))
			{
				return "You need 1 " + cur_fact.GetCurrencyName(gs, 100000) + " to purchase this!";
			}
			return "";
		}

		/// <summary>
		/// Creates a male and a female from the foundation parent ids. Both are built and checked
		/// before either is saved, so one failure stores neither. Currency is charged only after
		/// both reload. The male goes out through gs.rs.AddResult and the female as the return
		/// value, so the client receives two BuyFoundationPair results.
		/// </summary>
		public Result BuyFoundationPairComm(GameState gs, Command comm)
		{
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            string test = GetFoundationPairBuyError(gs);
			if (!string.IsNullOrEmpty(test))
			{
				return new Result(test, true);
			}
			CurrencyService cur_fact = gs.fact.GetInstance<CurrencyService>();
			int speciesTypeId = comm.GetInt("speciesid");
			int breedTypeId = comm.GetInt("breedid");
			int animalSkinTypeId = comm.GetInt("animalskinid");
			Animal animalMale = CreateNewAnimal(gs, gs.user.DatabaseId, gs.user.DatabaseId, 
				speciesTypeId, breedTypeId, animalSkinTypeId,
				FoundationMotherId, FoundationFatherId, "male");

			Animal animalFemale = CreateNewAnimal(gs, gs.user.DatabaseId, gs.user.DatabaseId, 
				speciesTypeId, breedTypeId, animalSkinTypeId,
				FoundationMotherId, FoundationFatherId, "female");
									
			if (animalMale.Id < 0)
			{
				return new Result(animalMale.Name, true);
			}
			if (animalFemale.Id < 0)
			{
				return new Result(animalFemale.Name, true);
			}

            animalMale.ChId = gs.ch.Id;
            animalFemale.ChId = gs.ch.Id;
			IAnimalDataService dserv = gs.fact.GetInstance<IAnimalDataService>();

			dserv.Save(gs, animalMale);
			dserv.Save(gs, animalFemale);
			
			// so we get back a full animal with the correct info
			AnimalFull loadedMale = dserv.LoadFull(gs, animalMale.Id);
			AnimalFull loadedFemale = dserv.LoadFull(gs, animalFemale.Id);
			
			if (loadedMale == null || loadedFemale == null)
			{
				return new Result("Error generating foundation pair", true);
			}
			cur_fact.AddCurrency(
				gs, 100000, -1,
				0, 1, 100000, 1,
				"buyFoundationPair", false, false, true);

            Result result = new Result
            {
                Ok = true,
                Name = "BuyFoundationPair",
                Data = loadedMale
            };
            gs.rs.AddResult(result);

            return new Result
            {
                Ok = true,
                Name = "BuyFoundationPair",
                Data = loadedFemale
            };
		}
		
		/// <summary>
		/// Subscribers may always breed; everyone else needs at least one unit of currency 100001,
		/// which DecrementBreedingsAllowed spends.
		/// </summary>
		public string GetUserBreedError(GameState gs)
		{
			if (gs == null || gs.user == null || gs.ch == null || gs.fact == null)
            {
				return "Bad data";
			}

			if (gs.user.IsSubscriber(gs))
			{
				return "";
			}
			CurrencyService cur_fact = gs.fact.GetInstance<CurrencyService>();

			if (!cur_fact.HasEnoughCurrency(gs, 100001, 1))
            {
                return "You aren't a subscriber or don't have any breedings left!";
			}
			return "";
		}
        /// <summary>
        /// Checks one parent, for pairing and for the choice lists. Flag 1 must match isMother. It
        /// also requires age 36 or more, no pregnancy for a flagged animal, and a private breed
        /// owned by the user. An animal the user does not own passes only as a father listed as a
        /// stud (flag 4 and positive price).
        /// </summary>
        public string GetOneAnimalBreedError(GameState gs, Animal animal, bool isMother)
        {
            // checks for Mother or Father, both need same checks but mother must not be pregnant
			if (gs == null || gs.user == null || gs.ch == null || gs.fact == null)
            {
				return "Server internal data error";
			}
			
			VhorseCharacter ch = gs.ch as VhorseCharacter;
            if (ch == null)
            {
				return "Internal server data error";
            }
            if (animal == null)
            {
                return "No such animal found";
            }
            if (animal.HasFlag(1) != isMother)
            {
				if (isMother)
				{
					return "This mother is not female";
				}
				else
				{
					return "This father is not male";
				}
            }
			if (animal.Age < MinBreedingAge)
			{
				return "Animal is not old enough to breed";
			}
			if (animal.HasFlag(1) && animal.BreedingVal > 0) // mare & pregnant
			{
			    return "Animal is currently pregnant";
			}

			VhorseGameData data = gs.data as VhorseGameData;
			BreedType breedType = data.Get<BreedType>(animal.BreedTypeId); // breed of animal
			
			if (breedType.PBOwnerId != 0)
            {
                if (breedType.PBOwnerId != gs.user.DatabaseId )
                {
				    return "Private Breeds can only be bred by PB owner";
                }
			}

            if (animal.OwnerId != gs.user.DatabaseId)
            {
				if (animal.HasFlag(1)) //mare
				{
					return "You don't own the mother.";
				}
                if (!animal.HasFlag(4) || animal.Price <= 0) // not flagged studfee has price
                {
                    return "You don't own the father and it is not a stud.";
                }
            }
			return "";
        }

		/// <summary>
		/// Checks run in order: missing data, breed 68 on either side, species match, then each
		/// parent. A mother's error is reported first, prefixed "Mother: ".
		/// </summary>
		public string GetAnimalBreedError(GameState gs, Animal mother, Animal father)
		{
			
			// Checks all the requirements for breeding 2 animals
			if (gs == null || gs.user == null || gs.ch == null || gs.fact == null)
			{
				return "Bad animal breed data";
			}
			
			VhorseCharacter ch = gs.ch as VhorseCharacter;
			if (ch == null)
			{
				return "Bad user data";
			}

			if (mother == null)
			{
				return "Missing mother";
			}
			if (father == null)
			{
				return "Missing father";
			}
            if (father.BreedTypeId == 68 || mother.BreedTypeId == 68) // add no mule breeding
            {
                return "Mules are sterile";
            }
			if (mother.SpeciesTypeId != father.SpeciesTypeId)
			{
				return "Mother and father are not of the same species";
			}
            string mcheck = GetOneAnimalBreedError(gs, mother, true);
            string fcheck = GetOneAnimalBreedError(gs, father, false);
            if (!String.IsNullOrEmpty(mcheck))
            {
                return "Mother: " + mcheck;
            }
            if (!String.IsNullOrEmpty(fcheck))
            {
                return "Father: " + fcheck;
            }
			return "";
		}

        /// <summary>
        /// Breeds two loaded animals. After user, cap, stud fee and pair checks it decides the
        /// child breed, creates the child and collects any stud fee. It then saves and reloads the
        /// child, spends a breeding, advances the tutorial and marks the mother pregnant.
        /// </summary>
        public Result BreedAnimalsComm(GameState gs, Command comm)
        {
			// Params:
			// motherid, fatherid
            
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
			VhorseCharacter ch = gs.ch as VhorseCharacter;
			VhorseGameData data = gs.data as VhorseGameData;
			if (ch == null)
			{
				return new Result("Server user data error", true);
			}
			if (data == null)
            {
                return new Result("Server game data error", true);
            }

			string test = GetUserBreedError(gs);
			if (!string.IsNullOrEmpty(test))
			{
                return new Result(test, true);
			}

			int maxFreeAnimals = data.MaxFreeAnimals;
			if (gs.fullAnimals.Count > maxFreeAnimals && !gs.user.IsSubscriber(gs))
			{
                return new Result("You have reached your maximum allowed animals of " + maxFreeAnimals, true);
			}
			long motherId = comm.GetLong("motherid");
			long fatherId = comm.GetLong("fatherid");
			IAnimalDataService dserv = gs.fact.GetInstance<IAnimalDataService>();
			
			// The mother and father have to be loadable and owned
			Animal mother = dserv.LoadSimple(gs, motherId);
			Animal father = dserv.LoadSimple(gs, fatherId);
			// Fee pre-check for another user's stud: the breeder's gold must cover the price
			// before any validation or creation.
			if (father != null && !(father.OwnerId == gs.user.DatabaseId))
			{
				// a stud from another user needs enough gold for the fee
                CurrencyService currencyf = gs.fact.GetInstance<CurrencyService>();
                long price = father.Price;
                long gold = currencyf.GetQuantity(gs, 2); // gold
                if (price > gold)
                {
                    return new Result("You can not afford this.", true);
                }
            }
            
			test = GetAnimalBreedError(gs, mother, father);
			if (!string.IsNullOrEmpty(test))
			{
                return new Result(test, true);
			}

			int motherBreedId = mother.BreedTypeId;
			int fatherBreedId = father.BreedTypeId;
			// Get the childs breed
			BreedType mothersBreed = data.Get<BreedType>(motherBreedId);
			BreedType fathersBreed = data.Get<BreedType>(fatherBreedId);
			// Same-breed parents pass their breed on. Different breeds take the default breed of a
			// shared class, or of either parent's class with a 50/50 roll. The pair rules below
			// then apply in order, with later matches overwriting earlier ones. For example breeds
			// 1 and 10 give 13, unless either class is 8, which gives 68.
			int resultBreedId = motherBreedId;
			if (motherBreedId != fatherBreedId)
			{
				int motherClassId = mothersBreed.VhorseClassTypeId;
				int fatherClassId = fathersBreed.VhorseClassTypeId;
				ClassType motherClass = data.Get<ClassType>(motherClassId);
				ClassType fatherClass = data.Get<ClassType>(fatherClassId);
				if (motherClassId == fatherClassId)
				{
					resultBreedId = motherClass.DefaultBreedId;
				}
				else
				{
					if (breedRandom.NextDouble() < .5)
					{
						resultBreedId = motherClass.DefaultBreedId;
					}
					else 
					{
						resultBreedId = fatherClass.DefaultBreedId;
					}
				}
				if (motherBreedId == 1 || fatherBreedId == 1)  // one or other parent is a quarter, use individual common breed
                {
				    if (motherBreedId == 93 || fatherBreedId == 93) 
				    {
					resultBreedId = 9; 
				    }
				    if (motherBreedId == 10 || fatherBreedId == 10) // Paint
				    {
					    resultBreedId = 13; 
				    }
				    if (motherBreedId == 67 || fatherBreedId == 67)
					{
						resultBreedId = 66;
					}
				    if (motherBreedId == 5 || fatherBreedId == 5)
				    {
					    resultBreedId = 79;
				    }
				    if (motherBreedId == 83 || fatherBreedId == 83)
				    {
					    resultBreedId = 71;
				    }
					if (motherBreedId == 71 || fatherBreedId == 71) // couch
					{
						resultBreedId = 71;
					}
                }
			    // Applies only when one parent is breed 83 and one is breed 71.
			    if (motherBreedId == 83 || fatherBreedId == 83)
				if (motherBreedId == 71 || fatherBreedId == 71) // couch
				{
					resultBreedId = 71;
				}
			    if (motherBreedId == 93 || fatherBreedId == 93)
				    {
					    if (motherBreedId == 1 || fatherBreedId == 1) // red and tb
					    {
						    resultBreedId = 9;
					    }
					    if (motherBreedId == 10 || fatherBreedId == 10)
					    {
						    resultBreedId = AnimalBreedingService.DefaultNoTexture;
					    }
					    if (motherBreedId == 5 || fatherBreedId == 5 || motherBreedId == 12 || fatherBreedId == 12)
					    {
						    resultBreedId = 12;
					    }
				    }
			    if (motherBreedId == 33 || fatherBreedId == 33)
			    {
				    resultBreedId = 68;
			    }
			    if (motherBreedId == 10 || fatherBreedId == 10)
			    {
				    if (motherClassId == 8 || fatherClassId == 8) // mule class
				    {
					    resultBreedId = 68;
				    }
			    }
			}
			// The child always belongs to the user, who is also its breeder, and starts with skin
			// 0, so its coat comes from parents or breed.
			Animal childanimal = CreateNewAnimal(gs, gs.user.DatabaseId, gs.user.DatabaseId, mother.SpeciesTypeId, resultBreedId, 0, motherId, fatherId, "");
            childanimal.ChId = gs.ch.Id;
			if (childanimal.Id < 0)
			{
				return new Result(childanimal.Name, true);
			}
            // Gold is checked again just before the charge. The fee goes from the breeder to the
            // stud owner's account and triggers an animalstud notification naming both animals.
            if (!(father.OwnerId == gs.user.DatabaseId))
            {
				CurrencyService currencyf = gs.fact.GetInstance<CurrencyService>();
				long price = father.Price;
				long gold = currencyf.GetQuantity(gs, 2); // gold
				if (price > gold)
				{
					return new Result("You can not afford this.", true);
				}

				currencyf.AddCurrency(gs, 2, -price, 0, 14, 0, father.Id, "Stud", false, false, false); // 14 = stud fee

				IUserService userServ = gs.fact.GetInstance<IUserService>();
                IUserStub sendstub = userServ.LoadStubBy(gs, "DatabaseId", father.OwnerId + "");
                userServ.SendCurrencyToUser(gs, sendstub.Id, 2, father.Price, "Animal Studded (#" + father.Id + ") to id#" + mother.Id);
                string notifName = "animalstud";
                NotificationType notifType = gs.data.GetNotificationType(notifName);
                userServ.SendNotificationToUser(gs, notifType.Id, father.Id, mother.Id, sendstub.Id, "" + price);
			}
			// The child is saved only after any fee is paid, and the breeding is spent after the
			// reload succeeds.
			dserv.Save(gs, childanimal);
		
			// so we get back a full animal with the correct info
			AnimalFull loaded = dserv.LoadFull(gs, childanimal.Id);
			
			if (loaded == null)
			{
				return new Result("Error generating new animal", true);
			}
			if (!DecrementBreedingsAllowed(gs))
			{
				return new Result("Could not pay for the breeding!", true);
			}
			
			ITutorialService tutorial = gs.fact.GetInstance<ITutorialService>();
			if (tutorial.HaveTutorialCommand(gs))
			{
				if (tutorial.CanPerformTutorialCommand(gs, comm))
				{
					tutorial.FinishCurrentTutorialStep(gs);
				}
			}
			// CreateNewAnimal has already saved its own copy of the mother as pregnant; this
			// updates the object loaded here.
			SetMotherPregnant(gs, mother);

			return new Result
			{
				Ok = true, 
				Name = "BreedAnimals", 
				Data = loaded
			};
        }
		
		/// <summary>
		/// Only sets the field on the given object; nothing is saved here.
		/// </summary>
		public void SetMotherPregnant(GameState gs, Animal mother)
		{
			if (mother == null)
			{
				return;
			}
			
            mother.BreedingVal = AnimalBreedingService.Pregduration;
		}

        /// <summary>
        /// Subscribers are not charged. Others spend one unit of currency 100001, and the method
        /// reports true once the inputs are present.
        /// </summary>
        public bool DecrementBreedingsAllowed(GameState gs)
        {
            if (gs == null || gs.user == null || gs.ch == null || gs.fact == null)
            {
                return false;
            }

            if (gs.user.IsSubscriber(gs))
            {
                return true;
            }
            CurrencyService cur_fact = gs.fact.GetInstance<CurrencyService>();
            cur_fact.AddCurrency(gs, 100001, -1,
               0, 1, 100001, -1,
               "breedhorse", false, false, true);

            return true;
        }

		/// <summary>
		/// Lists public breeds plus the user's private ones. Returns null rather than an empty list
		/// when game data is missing.
		/// </summary>
		public IList<BreedType> GetPublicBreedList(GameState gs)
		{
			VhorseGameData data = gs.data as VhorseGameData;
			List<BreedType> retList = new List<BreedType>();
			if (data == null || data.BreedTypes == null)
			{
				return null;
			}
			foreach (BreedType breedType in data.BreedTypes)
			{
				if (breedType.PBOwnerId == 0 || breedType.PBOwnerId == gs.user.DatabaseId)
				{
					retList.Add(breedType);
				}
			}
			return retList;
		}

		/// <summary>
		/// Keeps the user's animals that pass GetOneAnimalBreedError for the given role. For
		/// fathers it also puts eligible studs from the character's market list at the front, as
		/// copies renamed "(Stud) ..." so the originals stay unchanged. Insert(0) reverses stud
		/// order: studs A then B appear as B, A, then the user's own animals.
		/// </summary>
		public IList<Animal> GetAllowedBreedingList(GameState gs, IList<AnimalFull> list, bool isMother)
		{
			List<Animal> retL = new List<Animal>();
			if (gs == null || list == null)
            {
				return retL;
			}
			foreach (AnimalFull aFull in list)
			{
				if (aFull.Data == null)
				{
					continue;
				}
				string tryerr = GetOneAnimalBreedError(gs, aFull.Data, isMother);
				if (string.IsNullOrEmpty(tryerr))
				{
					retL.Add(aFull.Data);
				}
			}
            if (!isMother)
            {
                VhorseCharacter ch = gs.ch as VhorseCharacter; // add market studs to the front of the list
                if (ch != null)
                {
                    if (ch.StudAnimals != null)
                    {
                        foreach (Animal studAnimal in ch.StudAnimals)
                        {
                            string tryerr = GetOneAnimalBreedError(gs, studAnimal, isMother);
                            if (string.IsNullOrEmpty(tryerr))
                            {
                                Animal copyAnimal = DomainSerializer.MakeCopy(studAnimal) as Animal;
                                copyAnimal.Name = "(Stud) " + copyAnimal.Name;
                                retL.Insert(0, copyAnimal);
                            }
                        }
                    }
                }
            }
			return retL;
		}
        /// <summary>
        /// Gives a user with no animals one free animal from the wild parent ids: species 1, breed
        /// 68, named Bessie, flag 1, age 180. It becomes the character's current riding animal, and
        /// the tutorial advances as if a RideAnimal command had been given.
        /// </summary>
        public Result ClaimFreeAnimalComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            if (gs.fullAnimals.Count > 0)
            {
                return new Result("Error: Has Animals", true);
            }
            bool test = ClaimFreeAnimal(gs);
			int skinTypeId = 0;
			int speciesTypeId = 1;
			int breedTypeId = 68;
			Animal animalNew = CreateNewAnimal(gs, gs.user.DatabaseId, gs.user.DatabaseId,
				speciesTypeId,  breedTypeId, skinTypeId, AnimalBreedingService.WildMotherId, AnimalBreedingService.WildFatherId, "");
           
			if (animalNew != null)
			{
				VhorseCharacter ch = gs.ch as VhorseCharacter;
                if (ch == null)
                {
                    return new Result("Not correct game to ride animals", false);
                }
				ch.CurrentRidingAnimalId = animalNew.Id;
                ITutorialService tutorial = gs.fact.GetInstance<ITutorialService>();
                Command tcomm = new Command();
                tcomm.Name = "RideAnimal";
                if (tutorial.HaveTutorialCommand(gs))
                {
                    if (tutorial.CanPerformTutorialCommand(gs, tcomm))
                    {
                        tutorial.FinishCurrentTutorialStep(gs);
                    }
                }

                IAnimalDataService dserv = gs.fact.GetInstance<IAnimalDataService>();
                animalNew.Name = "Bessie";
                animalNew.AddFlags(1);
                animalNew.Age = 180;
                animalNew.ChId = gs.ch.Id;
                dserv.Save(gs, animalNew);
                // The new animal's id is known only once it is saved.
                ch.CurrentRidingAnimalId = animalNew.Id;

                AnimalFull loaded = dserv.LoadFull(gs, animalNew.Id);

                return new Result { Ok = true, Name = "ClaimFreeAnimal", Data = loaded };

			}
			else
            {
                return new Result("Error: Bessie Creation Failed :(", true);
			}
        }

        /// <summary>
        /// True only when user and game data are present and the user has no animals yet.
        /// </summary>
        public bool ClaimFreeAnimal(GameState gs)
        {
            if (gs == null || gs.user == null || gs.data == null || gs.fullAnimals.Count > 0) return false;
            return true;
        }
	}
}
