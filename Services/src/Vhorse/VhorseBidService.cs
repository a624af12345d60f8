/*
 * Manages bids on animals. Placing a bid takes the bidder's superbucks once the bid is saved,
 * removing a bid refunds them, and accepting a bid hands the animal to the bidder and credits the
 * amount to the accepting owner. Bids live in the AnimalBids repository from gs.repoFact. They are
 * listed by animal id or, through a BidderId query, by the current user. SaveAnimalBid and
 * RemoveAnimalBid are shared persistence helpers that return false when state, repository or bid
 * is missing. Owners and bidders are notified through IUserService.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Vhorse;
using Common;

namespace Services.Vhorse
{
    public class VhorseBidService : IAnimalBidService
    {
        public Result PlaceBidComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm))
                return Params.Failure(gs, comm);
            long animalId = comm.GetLong("animalid");
            if (animalId < 1)
                return new Result("Missing animal id", true);

            long bidAmount = comm.GetLong("bidamount");
            // Zero is accepted; only negative amounts are refused.
            if (bidAmount < 0)
                return new Result("Invalid Bid amount", true);

            AnimalBids bid = new AnimalBids();
            bid.AnimalId = animalId;
            bid.BidderId = gs.user.DatabaseId;
            bid.BidAmount = bidAmount;
            bid.BidderName = gs.user.Name;
            bid.BidTime = DateTime.UtcNow;
            CurrencyService curserv = gs.fact.GetInstance<CurrencyService>();
            // Affordability is checked before saving, and the debit comes only after the save
            // succeeds. A failed save therefore charges nothing.
            if (!curserv.HasEnoughCurrency(gs, CurrencyType.SuperbucksId, bid.BidAmount))
                return new Result("You can not afford this.", true);

            if (SaveAnimalBid(gs, bid))
            {
                curserv.AddCurrency(gs, CurrencyType.SuperbucksId, -bid.BidAmount, 0, FileTypeConstants.AnimalId, SourceId.AnimalId, animalId, "animalbid", false, false, true, "");
                IAnimalDataService animalServ = gs.fact.GetInstance<IAnimalDataService>();
                Animal animal = animalServ.LoadSimple(gs, bid.AnimalId);
                IUserService userServ = gs.fact.GetInstance<IUserService>();
                
                //send notification to owner of bid amount
                IUserStub to = animal == null ? null : userServ.LoadStubBy(gs,"DatabaseId",animal.OwnerId.ToString());
                // The owner is notified only when both the animal and the owner's stub load. The
                // bid and the debit stand either way.
                if (to != null)
                {
                    userServ.SendNotificationToUser(gs, NotificationTypes.AnimalBid, animalId, gs.user.DatabaseId, to.Id, bidAmount.ToString());
                }

                return new Result() { Ok = true, Name = "PlaceBid", Data = bid };
            }
            else
            {
                return new Result("Failed to save bid!", true);
            }
        }

        /// <summary>
        /// Either the bidder or the animal's owner may remove a bid. When the bidder removes it,
        /// the refund goes to the bidder's own balance through AddCurrency. When the owner removes
        /// it, the amount is sent to the bidder through SendCurrencyToUser.
        /// </summary>
        public Result RemoveBidComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm))
                return Params.Failure(gs, comm);
            long bidId = comm.GetLong("bidid");
            if (gs.repoFact == null)
                return Params.Failure(gs, comm);
            IRepository<AnimalBids> repo = gs.repoFact.Find<AnimalBids>();
            AnimalBids bid = repo.Load(bidId.ToString());
            if (bid == null)
            {
                return new Result("Failed to find bid!", true);
            }

            IAnimalDataService animalServ = gs.fact.GetInstance<IAnimalDataService>();
            Animal animal = animalServ.LoadSimple(gs, bid.AnimalId);
            if(bid.BidderId == gs.user.DatabaseId || animal.OwnerId == gs.user.DatabaseId)
            {
                IUserService userServ = gs.fact.GetInstance<IUserService>();
                // The stub is loaded only when someone other than the bidder removes the bid. If
                // it is missing, the method stops before deleting, so a refund never lacks a
                // recipient.
                IUserStub to = bid.BidderId != gs.user.DatabaseId ? userServ.LoadStubBy(gs, "DatabaseId", bid.BidderId.ToString()) : null;
                if (bid.BidderId != gs.user.DatabaseId && to == null)
                    return new Result("Failed to remove bid!", true);
                if (RemoveAnimalBid(gs, bid))
                {
                    // return to bidder
                    if (bid.BidderId != gs.user.DatabaseId)
                    {
                        userServ.SendCurrencyToUser(gs, to.Id, CurrencyType.SuperbucksId, bid.BidAmount, "BidCancel");
                    }
                    else 
                    {
                        CurrencyService curserv = gs.fact.GetInstance<CurrencyService>();
                        curserv.AddCurrency(gs, CurrencyType.SuperbucksId, bid.BidAmount, 0, FileTypeConstants.AnimalId, SourceId.AnimalId, bid.AnimalId, "BidCancel", false, false, true, "");
                    }
                    return new Result() { Ok = true, Name = "RemoveBid", Data = bid};
                }
                else
                {
                    return new Result("Failed to remove bid!", true);
                }
            }
            else
            {
                return new Result("Invalid permission!", true);
            }
        }

        /// <summary>
        /// animalId is not range-checked here; it is passed as is to LoadAnimalBids.
        /// </summary>
        public Result LoadAnimalBidsComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm))
                return Params.Failure(gs, comm);
            long animalId = comm.GetLong("animalid");
            var animalBids = LoadAnimalBids(gs, animalId);
            return new Result() { Ok = true, Name = "LoadAnimalBids",Data = animalBids };
        }

        /// <summary>
        /// A missing state or repository yields an empty list rather than null.
        /// </summary>
        public IList<AnimalBids> LoadAnimalBids(GameState gs, long animalId)
        {
            if(gs == null || gs.repoFact == null)
                return new List<AnimalBids>();

            IRepository<AnimalBids> repo = gs.repoFact.Find<AnimalBids>();
            if (repo == null)
                return new List<AnimalBids>();

            // The animal id is passed as a string key, so every bid saved under that animal is
            // returned.
            return repo.LoadAll(animalId.ToString());
        }

        public Result LoadMyBidsComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm))
                return Params.Failure(gs, comm);
            var bids = LoadMyBids(gs);
            return new Result() { Ok = true, Name = "LoadMyBids",Data = bids };
        }

        public IList<AnimalBids> LoadMyBids(GameState gs)
        {
            if (gs == null || gs.repoFact == null)
                return new List<AnimalBids>();

            IQueryRepository<AnimalBids> repo = gs.repoFact.Find<AnimalBids>() as IQueryRepository<AnimalBids>;
            if (repo == null)
                return new List<AnimalBids>();

            // Filters on BidderId using the current user's database id as a string.
            return repo.QueryOnOneField("BidderId", gs.user.DatabaseId.ToString(),false);
        }

        #region Save
        public bool SaveAnimalBid(GameState gs, AnimalBids bid)
        {
            if (gs == null || gs.repoFact == null || bid == null)
                return false;

            IRepository<AnimalBids> repo = gs.repoFact.Find<AnimalBids>();
            if (repo == null)
                return false;

            return repo.Save(bid, "");
        }
        #endregion

        #region Accept
        /// <summary>
        /// Only the animal's owner may accept. The bidder's funds were taken when the bid was
        /// placed, so accepting only credits the owner. Ownership changes, price and stud flag are
        /// cleared, and the animal is saved directly through the Animal repository. After a
        /// successful save, the owner is credited, the bid is deleted and the bidder is notified.
        /// </summary>
        public Result AcceptBidComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm))
                return Params.Failure(gs, comm);
            long bidId = comm.GetLong("bidid");
            if (gs.repoFact == null)
                return Params.Failure(gs, comm);
            IRepository<AnimalBids> repo = gs.repoFact.Find<AnimalBids>();
            AnimalBids bid = repo.Load(bidId.ToString());
            if(bid == null)
            {
                return new Result("Bid does not exist",true);
            }

            IAnimalDataService animalServ = gs.fact.GetInstance<IAnimalDataService>();
            Animal animal = animalServ.LoadSimple(gs, bid.AnimalId);
            if (animal == null)
                return new Result("animal does not exist", true);

            if (animal.OwnerId != gs.user.DatabaseId)
                return new Result("You do not own this animal", true);

            //transfer ownership
            IRepository<Animal> animalRepo = gs.repoFact.Find<Animal>();
            animal.OwnerId = bid.BidderId;
            animal.Price = 0;
            if (animal.HasFlag(AnimalFlag.ForStud))
            {
                animal.RemoveFlags(AnimalFlag.ForStud);
            }

            if (animalRepo.Save(animal, ""))
            {
                //send bid amount to owner
                if (bid.BidAmount > 0)
                {
                    CurrencyService curserv = gs.fact.GetInstance<CurrencyService>();
                    curserv.AddCurrency(gs, CurrencyType.SuperbucksId, bid.BidAmount, 0, FileTypeConstants.AnimalId, SourceId.AnimalId, bid.AnimalId, "acceptbid", false, false, true, "");
                }

                // remove the accepted bid
                RemoveAnimalBid(gs, bid);

                IUserService userServ = gs.fact.GetInstance<IUserService>();

                //send notification to bidder of accepted bid
                IUserStub to = userServ.LoadStubBy(gs, "DatabaseId", bid.BidderId.ToString());
                // The bidder is notified only if their stub loads; the sale is already saved
                // regardless.
                if (to != null)
                    userServ.SendNotificationToUser(gs, NotificationTypes.AnimalBidAccepted, animal.Id, gs.user.DatabaseId, to.Id, bid.BidAmount.ToString());
                
                return new Result() { Ok = true, Name = "AcceptBid", Data = animal };
            }
            return new Result("Animal sale failed", true);
        }

        /// <summary>
        /// Returns true without reading its arguments.
        /// </summary>
        public bool AcceptBid(GameState gs, AnimalBids bid)
        {
            return true;
        }
        #endregion

        #region Remove
        /// <summary>
        /// Deletes the given bid record; refunds are left to the callers.
        /// </summary>
        public bool RemoveAnimalBid(GameState gs, AnimalBids bid)
        {
            if (gs == null || gs.repoFact == null || bid == null)
                return false;

            IRepository<AnimalBids> repo = gs.repoFact.Find<AnimalBids>();
            if (repo == null)
                return false;

            return repo.Delete(bid);
        }
        #endregion
    }
}
