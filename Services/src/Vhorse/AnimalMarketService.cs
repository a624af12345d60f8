/*
 * Handles market actions on one animal, each driven by a command: listing or delisting it for sale
 * or stud, buying a listed animal, buying stud service, and releasing an animal to the community
 * owner. Each command method first checks parameters with Common.Params and reads ids from the
 * command. It then loads the animal through the IAnimalDataService from gs.fact, checks ownership,
 * price range and flags, and only then changes and saves the record. Listing accepts prices from 0
 * to 1000000, while purchases need a stored price from 1 to 1000000. The bool companions return
 * false only when gs or its user is missing.
 */
using System.Collections.Generic;
using Domain;
using Domain.Vhorse;

namespace Services.Vhorse
{
    public class AnimalMarketService : IService
    {
        /// <summary>
        /// isstud and issale act as 0/1 switches: both are compared against 1, and isstud is also
        /// compared against 0 in the wild-caught rule, so any other value counts as "not 1".
        /// </summary>
        public Result MarketAnimalComm(GameState gs, Command comm)
        {
            if(Common.Params.Bad(gs, comm))
                return Common.Params.Failure(gs, comm);
            if (gs == null || gs.repoFact == null)
            {
                return new Result("Missing Data", true);
            }
            long Animalid = comm.GetLong("animalid");
            long price = comm.GetLong("price");
            int isstud = comm.GetInt("isstud");
            int issale = comm.GetInt("issale");
            if (Animalid < 1)
                return new Result("Missing AnimalID", true);
            // A price of 0 passes here on purpose; it leads to the delisting branch further down.
            if (price < 0 || price > 1000000)
                return new Result("Invalid Price", true);

            IAnimalDataService animalData = gs.fact.GetInstance<IAnimalDataService>();
            Animal animal = animalData.LoadSimple(gs, Animalid);

            if (animal == null)
                return new Result("Missing Data", true);

            if(animal.HasFlag(AnimalFlag.Female) && isstud == 1)
                return new Result("Can not stud mares", true);

            // This only blocks an outright sale by a non-subscriber. A stud listing (isstud 1) or
            // a delisting (issale 0) of a wild-caught animal still goes through.
            if (animal.HasFlag(AnimalFlag.WildCaught) && !gs.user.IsSubscriber(gs) && issale == 1 && isstud == 0)
            {
                return new Result("Can not sell your wild caught horses on a free account.", true);
            }

            // The ownership check runs after the flag checks. A non-owner asking to stud a mare
            // therefore gets "Can not stud mares" rather than "Wrong Owner ID".
            if (animal.OwnerId != gs.user.DatabaseId)
                return new Result("Wrong Owner ID", true);
            
            // A listing needs both issale 1 and a positive price. For example, issale=1 with
            // price=0 takes the else branch and is treated as taking the animal off the market.
            if (issale == 1 && price > 0)
            {
                animal.Price = price;
                if (isstud == 1)
                {
                    animal.AddFlags(AnimalFlag.ForStud);
                }
                else
                {
                    animal.RemoveFlags(AnimalFlag.ForStud);
                }
                
            }                
            else
            {
                // issale is cleared so that MarketAnimal and the final reply both treat this as a
                // delisting.
                issale = 0;
                animal.Price = 0;
                animal.RemoveFlags(AnimalFlag.ForStud);
            }
                

            // The save only happens when this returns true, which it does whenever gs and gs.user
            // are set.
            bool good = MarketAnimal(gs,Animalid,price,isstud,issale);

            if (good)
            {
                if (animalData.Save(gs, animal))
                {
                    if (issale == 1)
                    {
                        return new Result("Animal on Marketplace.", true);
                    }
                    else
                    {
                        return new Result("Animal off Marketplace.", true);
                    }
                }
                else
                {
                    return new Result("Error Saving.", true);
                }
            }
            else
            {
                return new Result("Animal failed to market", true);
            }
        }
        /// <summary>
        /// Reads only gs and gs.user; the animal id, price and flags are not consulted.
        /// </summary>
        public bool MarketAnimal(GameState gs, long animalId, long price, int isStud, int isSale)
        {
            if(gs == null || gs.user == null)
            {
                return false;
            }

            return true;
        }
        #region BuyAnimal
        /// <summary>
        /// The ownerid sent by the client must still match the stored owner. That is how a purchase
        /// of an animal someone else already bought is detected.
        /// </summary>
        public Result BuyAnimalComm(GameState gs, Command comm)
        {
            if (Common.Params.Bad(gs, comm))
                return Common.Params.Failure(gs, comm);
            if (gs == null || gs.repoFact == null)
            {
                return new Result("Missing Data", true);
            }
            long Animalid = comm.GetLong("animalid");
            long ownerId = comm.GetLong("ownerid");
            if (Animalid < 1)
                return new Result("Missing AnimalID", true);
            if (ownerId < 1)
                return new Result("Missing OwnerID", true);
            IAnimalDataService animalData = gs.fact.GetInstance<IAnimalDataService>();
            Animal animal = animalData.LoadSimple(gs, Animalid);

            if (animal == null)
                return new Result("Missing Data", true);
            if(animal.OwnerId != ownerId)
                return new Result("Animal must have been sold already.", true);
            // A stored price of 0 means the animal is not listed, so it cannot be bought.
            if (animal.Price <= 0 || animal.Price > 1000000)
                return new Result("Invalid Price", true);
            if(animal.HasFlag(AnimalFlag.ForStud))
                return new Result("Animal is for Stud, not Sale", true);


            //check if buyer has too many animals
            VhorseGameData game = gs.data as VhorseGameData;
            int max = game.MaxFreeAnimals;
            // The test is strictly greater than. With max 10, a free account holding 10 animals
            // may still buy, and one holding 11 is refused.
            if (gs.fullAnimals.Count > max && !gs.user.IsSubscriber(gs))
            {
                return new Result("You have reached your maximum allowed animals of " + max, true);
            }

            CurrencyService curserv = gs.fact.GetInstance<CurrencyService>();
            if (!curserv.HasEnoughCurrency(gs, CurrencyType.SuperbucksId, animal.Price))
                return new Result("You can not afford this.", true);
            IUserService userServ = gs.fact.GetInstance<IUserService>();
            // The seller's stub is looked up while ownerId still names the seller, before
            // animal.OwnerId is overwritten below.
            IUserStub to = userServ.LoadStubBy(gs, "DatabaseId", ownerId.ToString());
            // Price and old owner are captured before the animal object is changed. They are
            // needed for the save restrictions, the payment and the notification.
            long price = animal.Price;
            long oldOwnerId = animal.OwnerId;
            animal.OwnerId = gs.user.DatabaseId;
            animal.Price = 0;

            // Passing the old owner and price as "=" restrictions ties the save to the values read
            // above. A false return ends the purchase before any currency moves.
            List<QueryParams> extra = new List<QueryParams> ();
            extra.Add(new QueryParams("OwnerId", oldOwnerId, "="));
            extra.Add(new QueryParams("Price", price, "="));

            if (!animalData.SaveWithExtraRestrictions(gs, animal, extra))
            {

                return new Result("Animal purchase failed",true);
            }
            
            // Currency moves only after a successful save. The seller receives the price, and the
            // buyer's balance is reduced by passing -price to AddCurrency.
            userServ.SendCurrencyToUser(gs, to.Id, CurrencyType.SuperbucksId, price, "Animal Sale id#" + animal.Id);
            curserv.AddCurrency(gs, CurrencyType.SuperbucksId, -price, 0, FileTypeConstants.AnimalId, SourceId.AnimalId, animal.Id, "buyanimal", false, false, true, "");
            string notName = "animalsold";
            NotificationType nt = gs.data.GetNotificationType(notName);

            userServ.SendNotificationToUser(gs, nt.Id, animal.Id, gs.user.DatabaseId, to.Id, price.ToString());
            
            // The animal is reloaded in full so the client receives its post-sale state.
            AnimalFull newAnimal = animalData.LoadFull(gs, Animalid);
            return new Result() { Ok = true, Name = "BuyAnimal", Data = newAnimal };

            }

        public bool BuyAnimal(GameState gs, long animalId, long OwnerId)
        {
            if (gs == null || gs.user == null)
            {
                return false;
            }
            return true;
} 
        #endregion

        #region MakeStudMine
        /// <summary>
        /// Requires a stored price of 1 to 1000000, the ForStud flag, and enough superbucks for
        /// that price. It then sends the owner a "studsold" notification naming the buyer.
        /// </summary>
        public Result BuyStudComm(GameState gs, Command comm)
        {
            if (Common.Params.Bad(gs, comm))
                return Common.Params.Failure(gs, comm);
            if (gs == null || gs.repoFact == null)
            {
                return new Result("Missing Data", true);
            }
            long Animalid = comm.GetLong("animalid");

            if (Animalid < 1)
                return new Result("Missing AnimalID", true);
            IAnimalDataService animalData = gs.fact.GetInstance<IAnimalDataService>();
            Animal animal = animalData.LoadSimple(gs, Animalid);

            if (animal == null)
                return new Result("Missing Data", true);
            if (animal.Price <= 0 || animal.Price > 1000000)
                return new Result("Invalid Price", true);
            if (!animal.HasFlag(AnimalFlag.ForStud))
                return new Result("Animal no longer for stud", true); 


            CurrencyService curserv = gs.fact.GetInstance<CurrencyService>();
            if (!curserv.HasEnoughCurrency(gs, CurrencyType.SuperbucksId, animal.Price))
                return new Result("You can not afford this.", true);
            IUserService userServ = gs.fact.GetInstance<IUserService>();
            // The stub is loaded from the animal's current owner, who receives the notification.
            IUserStub to = userServ.LoadStubBy(gs, "DatabaseId", animal.OwnerId.ToString());

            string notName = "studsold";
            NotificationType nt = gs.data.GetNotificationType(notName);
            
            userServ.SendNotificationToUser(gs, nt.Id, animal.Id, gs.user.DatabaseId, to.Id, "");

            AnimalFull newAnimal = animalData.LoadFull(gs, Animalid);
            return new Result() { Ok = true, Name = "BuyStud", Data = animal };
        }
        public bool BuyStud(GameState gs, Animal animal)
        {

            if (gs == null || gs.user == null)
            {
                return false;
            }

            return true;

        }
        #endregion

        #region ReleaseAnimal
        /// <summary>
        /// Only the owner may release. Price and the stud flag are cleared before the owner becomes
        /// CommunityOwnerId, so a released animal does not stay listed.
        /// </summary>
        public Result ReleaseAnimalComm(GameState gs, Command comm)
        {
            if (Common.Params.Bad(gs, comm))
                return Common.Params.Failure(gs, comm);
            if (gs == null || gs.repoFact == null)
            {
                return new Result("Missing Data", true);
            }
            long Animalid = comm.GetLong("animalid");

            if (Animalid < 1)
                return new Result("Missing AnimalID", true);
            IAnimalDataService animalData = gs.fact.GetInstance<IAnimalDataService>();
            Animal animal = animalData.LoadSimple(gs, Animalid);

            if (animal == null)
                return new Result("Missing Data", true);
            if (animal.OwnerId != gs.user.DatabaseId)
                return new Result("Invalid Owner", true);

            animal.Price = 0;
            if (animal.HasFlag(AnimalFlag.ForStud))
            {
                animal.RemoveFlags(AnimalFlag.ForStud);
            }
            animal.OwnerId = AnimalConstants.CommunityOwnerId;

            if (animalData.Save(gs, animal))
            {
                
                return new Result() { Ok = true, Name = "ReleaseAnimal", Data = animal };
            }
            else
            {
                return new Result("Error Saving", true);
            }
        }
        /// <summary>
        /// Like the other bool companions, it fails only on a missing gs or user.
        /// </summary>
        public bool ReleaseAnimal(GameState gs, Animal animal)
        {

            if (gs == null || gs.user == null)
            {
                return false;
            }
            return true;

        }
        #endregion
    }
}
