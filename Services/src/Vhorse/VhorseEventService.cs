/*
 * Runs horse events from creation to settlement. Hosts pay to create an event, owners enter
 * animals that are scored once at entry, and players bet on entered animals. Once an event's
 * finish time passes, it is settled. The handlers ending in Comm check the command with Params,
 * load data through IVhorseEventDataService and pass the work to the matching worker methods.
 * ScoreEvents settles each event the data service returns. ScoreEvent pays bets first, then host
 * and placing prizes, and only then marks the event completed and saves it. Settlement never
 * rescores; it only sorts on the Score stored at entry.
 */
using System;
using System.Collections.Generic;
using Common;
using Domain;
using Domain.Vhorse;
using Services.Vhorse;

namespace Services.Vhorse
{
    /// <summary>
    /// Keeps no per-instance state. The only shared state is the static random generator used for
    /// entry scoring, so every instance draws from the same sequence.
    /// </summary>
    public class VhorseEventService : IService
    {
        public const bool ForceEventUpdates = true;

        /// <summary>
        /// Settlement pass over the events the data service picks as ready. Each event is reloaded
        /// and checked again by ScoreEvent, so an event listed here that is not yet due, or already
        /// completed, is skipped there.
        /// </summary>
        public void ScoreEvents(GameState gs)
        {
            // Without the service factory or the repository factory nothing can be loaded or paid,
            // so the pass quietly does nothing.
            if (gs == null || gs.fact == null || gs.repoFact == null)
            {
                return;
            }

            var ded = gs.fact.GetInstance<IVhorseEventDataService>();
            var events = ded.LoadEventsToScore(gs);
            if (events == null)
            {
                return;
            }

            foreach (var entry in events)
            {
                // Only the id is used; ScoreEvent loads its own full copy with entries and bets.
                this.ScoreEvent(gs, entry.Id);
            }
        }

        /// <summary>
        /// Settles one event: refunds or pays bets, pays the host and finishers, then marks it
        /// completed. Calling it again for the same event does nothing, because the Completed flag
        /// is saved at the end.
        /// </summary>
        public void ScoreEvent(GameState gs, long eventId)
        {
            if (gs == null || gs.fact == null || gs.repoFact == null)
            {
                return;
            }

            var ded = gs.fact.GetInstance<IVhorseEventDataService>();
            var full = ded.LoadFullEvent(gs, eventId);
            // An event whose finish time is still in the future is left open. So is one already
            // completed, which keeps a second call from paying out twice.
            if (full == null || full.Data == null || full.Data.FinishTime > DateTime.UtcNow ||
                full.Data.Completed == true)
            {
                return;
            }
            // Empty lists replace nulls so both payout methods can run. With no bets, nothing is
            // refunded. With no entries, PayoutPrizes returns at its count check.
            if (full.Entries == null) full.Entries = new List<EventEntry>(); ;
            if (full.Bets == null) full.Bets = new List<EventBet>(); ;

            // Order matters: PayoutBets reorders full.Entries by Score, and PayoutPrizes sorts it
            // again and writes Place and Prize on each entry.
            PayoutBets(gs, full);
            this.PayoutPrizes(gs, full);


            // Completed is set only after both payouts ran, and SaveFullEvent stores it along with
            // the entries' new Place and Prize values.
            full.Data.Completed = true;
            ded.SaveFullEvent(gs, full);
        }

        /// <summary>
        /// Event search. When the command carries no Event, it answers Ok with no Data instead of
        /// failing. Otherwise the whole command, not just the filter, goes to SearchEvents.
        /// </summary>
        public Result SearchEventsComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            var evFilter = comm.Data as Domain.Vhorse.Event;
            if (evFilter == null)
            {
                return new Result
                {
                    Ok = true,
                };
            }

            var ded = gs.fact.GetInstance<IVhorseEventDataService>();

            return new Result
            {
                Ok = true,
                Data = ded.SearchEvents(gs, comm),
            };
        }

        /// <summary>
        /// Loads one event by the "eventid" parameter. The result is Ok even when the event is not
        /// found, in which case Data is whatever LoadFullEvent returned.
        /// </summary>
        public Result LoadFullEventComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            var ded = gs.fact.GetInstance<IVhorseEventDataService>();

            return new Result
            {
                Ok = true,
                Data = ded.LoadFullEvent(gs, comm.GetLong("eventid")),
            };
        }

        /// <summary>
        /// Pays the host 15 percent of the collected entry fees, then walks the finishers in order.
        /// It gives each animal stats and experience, notifies the owner, and pays the top half a
        /// share of the purse.
        /// </summary>
        private void PayoutPrizes(GameState gs, EventFull full)
        {
            if (gs == null || gs.fact == null || gs.repoFact == null)
            {
                return;
            }

            if (full == null || full.Data == null)
            {
                return;
            }

            var user = gs.fact.GetInstance<IUserService>();
            Domain.Vhorse.Event ev = full.Data;

            // Prizes need at least three entries; with two or fewer, nothing is paid and no stats,
            // places or notifications are given.
            if (full.Entries == null || full.Entries.Count <= 2 )
            {
                return;
            }

            // After this sort, index 0 is treated as the winner, index 1 as second and index 2 as
            // third.
            full.Entries = ListUtils.OrderOn(full.Entries, "Score", true);

            // Fee total is derived from the entry count, not from recorded payments: 10 entries at
            // a fee of 100 give 1000.
            long feesGiven = full.Entries.Count*ev.EntryFee;

// Host Prize
            {
                // With 1000 in fees, the host receives 150. The host is looked up by database id,
                // and if no user is found this share is not paid.
                long amt = (long) (feesGiven*0.15f);

                if (amt > 0)
                {
                    var u = user.LoadStubBy(gs, "DatabaseId", ev.HostId.ToString());
                    if (u != null)
                    {
                        user.SendCurrencyToUser(gs, u.Id, CurrencyTypeId.Primary, amt, "EventHost");
                    }
                }
            }


// Winner Prizes

            var andata = gs.fact.GetInstance<IAnimalDataService>();
            var purse = ev.Purse;

            var repo = gs.repoFact.Find<Animal>() as IQueryRepository<Animal>;


            var maxEntries = full.Entries.Count;
            // Experience starts at five points per entry for the winner and drops three per place.
            // With 10 entries, first gets 50 and tenth gets 23, and it never goes below 5.
            var maxExp = maxEntries*5;

            float halfSize = maxEntries/2.0f;

            // Only the top half, rounded down, can win money: 7 entries pay places 0 to 2, and 3
            // entries pay only the winner.
            var paidNum = (int) Math.Floor(halfSize);

            for (int i = 0; i < maxEntries; i++)
            {
                // An entry whose animal can no longer be loaded gets nothing at all, including no
                // place or prize written back.
                var ai = repo.Load(full.Entries[i].AnimalId.ToString());
                if (ai == null)
                {
                    continue;
                }

                {
                    int exp = Math.Max(5, (int) (maxExp - 3*i));
                    if (exp < 5)
                    {
                        exp = 5;
                    }

                    string statKey = "";
                    // Only the first three places add to a counted stat, Wins, Places or Shows.
                    // Every found animal still gains experience.
                    if (i == 0)
                        statKey = "Wins";
                    else if (i == 1)
                        statKey = "Places";
                    else if (i == 2)
                        statKey = "Shows";

                    if (string.IsNullOrEmpty(statKey) == false)
                    {
                        andata.AddAmount(gs, ai.Id, statKey, 1);
                    }
                    andata.AddAmount(gs, ai.Id, "Exp", exp);

                    var u = user.LoadStubBy(gs, "DatabaseId", full.Entries[i].OwnerId.ToString());
                    if (u != null)
                    {
                        NotificationType nty = gs.data.GetNotificationType("eventfinish");
                        // The last argument is the zero-based finishing index as text, so the
                        // winner's notification carries "0".
                        user.SendNotificationToUser(gs, nty.Id, ai.Id, ev.Id, u.Id, "" + i);
                    }

                    long amt = 0;

                    {
                        // maxEntries/20 is integer division, so below 20 entries it is 0 and every
                        // share is clamped to 0.01. With 25 entries, the winner's share is 1.0 and
                        // each later place is 0.1 lower.
                        float share = maxEntries/20 - i*0.1f;
                        if (share < 0.01f)
                        {
                            share = 0.01f;
                        }

                        // Places from paidNum onward keep amt at 0, so they record a Prize of 0
                        // and receive no payment.
                        if (i < paidNum)
                        {
                            amt = (long) (purse*share);
                        }
                        // The purse share is tripled. With 25 entries and a purse of 10000, the
                        // winner's 1.0 share gives 10000, then 30000.
                        amt *= 3;
                        // The entry keeps its place (from 1) and prize for the animal's event list.
                        full.Entries[i].Place = i + 1;
                        full.Entries[i].Prize = amt;
                        if (u != null && amt > 0)
                        {
                            user.SendCurrencyToUser(gs, u.Id, CurrencyTypeId.Primary, amt, "EventPrize");
                        }


                        if (amt > 0)
                        {
                            // Earnings is added even when the owner could not be found to receive
                            // the payment.
                            andata.AddAmount(gs, ai.Id, "Earnings", amt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Settles bets. With fewer than five entries every bet is refunded in full. Otherwise each
        /// bet on one of the top five animals is paid back its stake times a ratio, and all other
        /// bets are lost.
        /// </summary>
        private void PayoutBets(GameState gs, EventFull full)
        {
            if (gs == null || gs.fact == null || gs.repoFact == null)
            {
                return;
            }

            if (full == null || full.Data == null || full.Bets == null)
            {
                return;
            }

            // Five entries are needed because payouts are split across five places. The refund
            // goes through GiveBetPayout, which still skips bets already marked Paid.
            if (full.Entries == null || full.Entries.Count < 5)
            {
                // Give every bet back
                foreach (var bet in full.Bets)
                {
                    GiveBetPayout(gs, bet, bet.Amount, true);
                }
                return;
            }


            // Collect the winners, their bet totals, and the winning bets per place
            full.Entries = ListUtils.OrderOn(full.Entries, "Score", true);
            // Holds the animal ids of places 0 to 4. This branch is reached only with at least
            // five entries, so all five slots are filled.
            var winners = new long[5];
            for (int i = 0; i < full.Entries.Count && i < 5; i++)
            {
                winners[i] = full.Entries[i].AnimalId;
            }

            var winningBets = new List<EventBet>[]
            {
                new List<EventBet>(),
                new List<EventBet>(),
                new List<EventBet>(),
                new List<EventBet>(),
                new List<EventBet>(),
            };

            var betTotals = new long[]
            {
                0,
                0,
                0,
                0,
                0,
            };

            long betTotal = 0;
            long betWinTotal = 0;
            foreach (var bet in full.Bets)
            {
                // Bets under 1 count neither toward the pool nor toward any place.
                if (bet.Amount < 1)
                {
                    continue;
                }
                betTotal += bet.Amount;
                if (bet.AnimalId > 0)
                {
                    // A bet joins the list of every place whose animal matches it. Since an animal
                    // can be entered only once per event, that is at most one place.
                    for (int i = 0; i < winners.Length; i++)
                    {
                        if (bet.AnimalId == winners[i])
                        {
                            winningBets[i].Add(bet);
                            betTotals[i] += bet.Amount;
                            betWinTotal += bet.Amount;
                        }
                    }
                }
            }

            // Spreads losing money over the winners: with a 1000 pool and 400 bet on the top five,
            // the factor is 2.5. When nobody or everybody backed a top-five animal, the factor
            // stays 1.
            var returnSaturation = 1.0;
            if (betWinTotal > 0 && betWinTotal < betTotal)
            {
                returnSaturation = 1.0 * betTotal/betWinTotal;
            }


            var percents = EventBet.GetPayoutPercents();
            var payouts = new long[5];
            for (int i = 0; i < 5; i++)
            {
                // Each place's payout pool is its share from GetPayoutPercents, times the money
                // bet on that place, times the spread factor, truncated to a whole amount.
                payouts[i] = (long) (percents[i]*betTotals[i]*returnSaturation);
            }


            for (int i = 0; i < 5; i++)
            {
                if (betTotals[i] < 1 || payouts[i] < 1)
                {
                    continue;
                }

                // The ratio never falls below 1, so a winning bet always gets at least its stake
                // back once its place's pool reaches 1.
                var returnRatio = Math.Max(1.0*payouts[i]/betTotals[i], 1);
                foreach (var bet in winningBets[i])
                {
                    // Each winning bet is paid its own stake times the place ratio, truncated. A
                    // 200 bet at a ratio of 1.5 receives 300.
                    GiveBetPayout(gs, bet, (long) (bet.Amount*returnRatio), false);
                }
            }
        }

        /// <summary>
        /// Share of all bet money placed on one animal: 300 out of 1200 gives 0.25. It returns 0
        /// when the animal is not entered, lists are missing, or the total bet is below 1.
        /// </summary>
        public double GetAnimalBetProportion(GameState gs, EventFull ev, long animalId)
        {
            if (gs == null || ev == null)
            {
                return 0;
            }

            if (ev.Entries == null || ev.Bets == null)
            {
                return 0;
            }

            bool animalIn = false;
            for (int i = 0; i < ev.Entries.Count; i++)
            {
                if (ev.Entries[i].AnimalId == animalId)
                {
                    animalIn = true;
                    break;
                }
            }
            if (animalIn == false)
            {
                return 0;
            }


            long total = 0;
            long animalTotal = 0;
            for (int i = 0; i < ev.Bets.Count; i++)
            {
                if (ev.Bets[i].AnimalId == animalId)
                {
                    animalTotal += ev.Bets[i].Amount;
                }
                // Every bet counts toward the total whatever its animal, including bets under 1,
                // which PayoutBets ignores.
                total += ev.Bets[i].Amount;
            }

            if (total < 1)
            {
                return 0;
            }
            return 1.0*animalTotal/total;
        }

        /// <summary>
        /// Creates an event for a subscriber. The checks run in a fixed order, and the first
        /// failure returns its message. On success, the host is charged a tenth of the purse, and
        /// only when running on the server.
        /// </summary>
        public Result CreateEventComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            var ev = comm.Data as Domain.Vhorse.Event;
            var paramGameData = gs.data as VhorseGameData;
            if (paramGameData == null)
            {
                return new Result("Couldn't find core game data", true);
            }
            if (ev == null)
            {
                return new Result("No event sent to server", true);
            }
            if (gs.user.IsSubscriber(gs) == false)
            {
                return new Result("Free accounts can not create events", true);
            }

            if (string.IsNullOrEmpty(ev.Name))
            {
                return new Result("You must enter an event name", true);
            }
            if (ev.Name.Length > 35)
            {
                return new Result("Events can only be 35 characters in length.", true);
            }
            // The purse must lie between 10 and MaxPurse inclusive; 9 and 100001 are both
            // rejected.
            if (ev.Purse < 10 || ev.Purse > MaxPurse)
            {
                return new Result("The purse must be between " + 10 + " and " + StrUtils.PrintCommaValue(MaxPurse) + ".",true);
            }


            var cds = gs.fact.GetInstance<CurrencyService>();
            // Creation costs a tenth of the purse, so a 5000 purse costs 500. The cost is checked
            // here but charged only after the save succeeds.
            var cost = ev.Purse / 10;
            if (cds.HasEnoughCurrency(gs, (long)CurrencyTypeId.Primary, cost ) == false)
            {
                return new Result("You need " + cost + " " + cds.GetCurrencyName(gs, 2) + " to create this event.", true);
            }

            var ded = gs.fact.GetInstance<IVhorseEventDataService>();
            var hevents = ded.LoadUserHostedEvents(gs, gs.user.DatabaseId);
            var num = 0;
            if (hevents != null)
            {
                for (int i = 0; i < hevents.Count; i++)
                {
                    // An event counts toward the hosting limit while it is not completed, or while
                    // its finish time is still ahead.
                    if (hevents[i].Completed == false || hevents[i].FinishTime > DateTime.UtcNow)
                    {
                        num++;
                    }
                }
            }
            if (num >= MaxNumEvents)
            {
                return new Result("You can only host " + MaxNumEvents + " events at a time.", true);
            }

            if (ev.MinLevel < 0 || ev.MaxLevel < 0)
            {
                return new Result("The min and max levels must be at least 0", true);
            }
            if (ev.MinLevel > ev.MaxLevel)
            {
                return new Result("The min level cannot be more than the max level", true);
            }

            // Zero for both levels means no limit, so the maximum becomes MaxEntryLevel. Both
            // bounds are then capped at MaxEntryLevel, so 0 to 5000 becomes 0 to 1000.
            if (ev.MinLevel == 0 && ev.MaxLevel == 0)
            {
                ev.MaxLevel = MaxEntryLevel;
            }
            ev.MinLevel = Math.Min(MaxEntryLevel, ev.MinLevel);
            ev.MaxLevel = Math.Min(MaxEntryLevel, ev.MaxLevel);

            var type = paramGameData.Get<EventType>(ev.EventTypeId);
            var classType = paramGameData.Get<ClassType>(ev.ClassTypeId);
            var breedType = paramGameData.Get<BreedType>(ev.BreedTypeId);

            if (type == null)
            {
                return new Result("Not a valid event type!", true);
            }
            // Class and breed ids of 0 or less mean no restriction, so a failed lookup is an error
            // only for a positive id.
            if (classType == null && ev.ClassTypeId > 0)
            {
                return new Result("Invalid class type selected!", true);
            }
            if (breedType == null && ev.BreedTypeId > 0)
            {
                return new Result("Invalid breed type selected!", true);
            }

            // The server assigns a fresh id. The host, name, times, fee and species from the
            // client are all overwritten, so only name, purse, type, class, breed and levels come
            // from the command.
            ev.Id = 0; // It'll make one server side
            ev.HostId = gs.user.DatabaseId;
            ev.HostName = gs.user.Name;
            ev.CreateTime = DateTime.UtcNow;
            // Events run for one day from creation; ScoreEvent settles them after this time.
            ev.FinishTime = DateTime.UtcNow.AddDays(1);
            // The entry fee is the purse divided by PurseToEntryFeeDivisor, so a 5000 purse
            // charges 500 per entry.
            ev.EntryFee = (int)(ev.Purse / PurseToEntryFeeDivisor);
            ev.SpeciesTypeId = 1;   // You can only run horses right now
            if (ded.SaveEvent(gs, ev))
            {
                if (gs.IsServer)
                {
                    cds.AddCurrency(gs, CurrencyTypeId.Primary, -cost, 0, TransTypeId.MoneyEvents, 0, 1, "Create", false, true, true, "");
                }

                ITutorialService uts = gs.fact.GetInstance<ITutorialService>();
                // The tutorial step completes only when a tutorial command is active and this
                // command is the one it expects.
                if (uts.HaveTutorialCommand(gs))
                {
                    if (uts.CanPerformTutorialCommand(gs, comm))
                    {
                        uts.FinishCurrentTutorialStep(gs);
                    }
                }

                // Msg carries the creation cost as text for the client.
                return new Result
                {
                    Ok = true,
                    Data = ev,
                    Msg = cost + "",
                };
            }
            return new Result("Failed to save event!", true);
        }

        /// <summary>
        /// Enters an owned animal into an event by id. The animal's Entries stat goes up only when
        /// EnterEvent returns a new EventEntry as Data, which is how success is told apart from a
        /// rejection.
        /// </summary>
        public Result EnterEventComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);

            long animalId = comm.GetLong("animalid");
            long eventId = comm.GetLong("eventid");
            if (animalId < 1)
                return new Result("Missing animal id", true);
            if (eventId < 1)
                return new Result("Missing event id", true);
            if (gs.repoFact == null)
                return new Result("null repo", true);

            var andata = gs.fact.GetInstance<IAnimalDataService>();
            var animal = andata.LoadSimple(gs, animalId);
            if (animal == null)
                return new Result("That animal doesn't exist: " + animalId, true);

            var ded = gs.fact.GetInstance<IVhorseEventDataService>();
            var full = ded.LoadFullEvent(gs, eventId);
            if (full == null)
                return new Result("That event doesn't exist: " + eventId, true);


            var x = this.EnterEvent(gs, animal, full);
            if (x != null && x.Data is EventEntry)
            {
                andata.AddAmount(gs, animalId, "Entries", 1);
            }

            // The tutorial step is checked whether or not the entry succeeded.
            ITutorialService uts = gs.fact.GetInstance<ITutorialService>();
            if (uts.HaveTutorialCommand(gs))
            {
                if (uts.CanPerformTutorialCommand(gs, comm))
                {
                    uts.FinishCurrentTutorialStep(gs);
                }
            }

            return x;
        }

        /// <summary>
        /// Used by CreateEventComm to derive entry fees from the purse.
        /// </summary>
        public const int PurseToEntryFeeDivisor = 10;
        public const int PurseToCreationFeeDivisor = 10;
        /// <summary>
        /// Caps both event purses and single bets.
        /// </summary>
        public const long MaxPurse = 100000;
        /// <summary>
        /// Upper bound for event level limits; also the maximum given to events created with no
        /// level limits.
        /// </summary>
        public const int MaxEntryLevel = 1000;
        public const double EventCreateCostScale = 3;
        /// <summary>
        /// Number of open events one host may have at a time.
        /// </summary>
        public const int MaxNumEvents = 3;
        public const int PurseMultiplier = 3;

        /// <summary>
        /// Checks whether the animal may enter and charges the fee. The animal is scored once and
        /// the entry is saved, and the animal's suitability for this event type goes up slightly.
        /// Most checks only record a message and later failures replace earlier ones, so the last
        /// failing check is the one reported.
        /// </summary>
        public Result EnterEvent(GameState gs, Animal animal, EventFull ev)
        {
            string errorStr = "";

            if (gs == null || gs.user == null || gs.fact == null || animal == null || ev == null || ev.Data == null)
            {
                errorStr = "Missing internal data";
            }

            var aes = gs.fact.GetInstance<IAnimalService>();
            var paramGameData = gs.data as VhorseGameData;

            if (paramGameData == null)
            {
                errorStr = "Missing internal data";
            }
            // Entering requires that the caller owns the animal.
            if (animal.OwnerId != gs.user.DatabaseId)
            {
                errorStr = "You don't own this animal.";
            }

            if (ev.Data.Completed == true)
            {
                errorStr = "This event has completed.";
            }

            // Counts the caller's existing entries in this event so the two-per-owner limit below
            // can be applied.
            int numEntries = 0;
            if (ev.Entries != null)
            {
                foreach (var entry in ev.Entries)
                {
                    if (entry.AnimalId == animal.Id)
                    {
                        errorStr = "This animal is already entered into this event.";
                    }
                    if (entry.OwnerId == gs.user.DatabaseId)
                    {
                        numEntries++;
                    }
                }
            }

            if ((numEntries) >= 2)
            {
                errorStr = "You can only enter two horses per event.";
            }

            Domain.Vhorse.Event evdat = ev.Data;
            // A species mismatch ends the method at once with this fixed message, before the
            // remaining checks run.
            if (evdat.SpeciesTypeId > 0 && animal.SpeciesTypeId != evdat.SpeciesTypeId)
            {
                var species = paramGameData.Get<SpeciesType>(evdat.SpeciesTypeId);
                if (species != null)
                {
                    errorStr = "Only " + StrUtils.MakePlural(species.Name) + " can enter this event.";
                }
                return new Result("This even is for a different species.", true);
            }

            if (evdat.BreedTypeId > 0 && animal.BreedTypeId != evdat.BreedTypeId)
            {
                var breed = paramGameData.Get<BreedType>(evdat.BreedTypeId);
                if (breed != null)
                {
                    errorStr = "Only " + StrUtils.MakePlural(breed.Name) + " can enter this event.";
                }
                errorStr = "This is the wrong breed for this event.";
            }

            if (evdat.ClassTypeId > 0)
            {
                var cl = paramGameData.Get<ClassType>(evdat.ClassTypeId);
                if (cl == null)
                {
                    errorStr = "Unknown class type restriction.";
                }

                var breed = paramGameData.Get<BreedType>(animal.BreedTypeId);
                if (breed == null || breed.VhorseClassTypeId != evdat.ClassTypeId)
                {
                    errorStr = "Only " + StrUtils.MakePlural(cl.Name) + " can enter this event.";
                }
            }

            // Level limits apply only when either bound is positive. The animal's level comes from
            // IAnimalService.GetLevel.
            if (evdat.MinLevel > 0 || evdat.MaxLevel > 0)
            {
                int animalLevel = aes.GetLevel(gs, animal);
                if (animalLevel < evdat.MinLevel)
                {
                    errorStr = "Your animal is level " + animalLevel + " but must be at least level " + evdat.MinLevel +
                               " to enter.";
                }
                if (animalLevel > evdat.MaxLevel)
                {
                    errorStr = "Only animals of level " + evdat.MaxLevel + " or below can enter. Yours is level " +
                               animalLevel;
                }
            }

            if (evdat.EntryFee < 1)
            {
                errorStr = "This event has no entry fee.";
            }
            if (evdat.Purse < 10 || evdat.Purse > MaxPurse)
            {
                errorStr = "The purse for this event is invalid.";
            }

            var cds = gs.fact.GetInstance<CurrencyService>();
            var userCash = cds.GetQuantity(gs, CurrencyTypeId.Primary);

            // Only the entry fee is compared with the balance; scoring is free.
            if (userCash < evdat.EntryFee)
            {
                errorStr = "You don't have enough money to enter this event.";
            }

            var newEntry = new EventEntry();
            newEntry.AnimalId = animal.Id;
            newEntry.EventId = evdat.Id;
            newEntry.OwnerId = gs.user.DatabaseId;

            // Rejections come back with Ok set to true, the reason in Msg and no Data. Callers
            // must look at Data to know whether the entry was made.
            if (string.IsNullOrEmpty(errorStr) == false)
            {
                return new Result
                {
                    Ok = true,
                    Msg = errorStr,
                };
            }


            // Scoring happens before any charge, so a scoring failure leaves the fee untouched and
            // nothing is saved.
            if (ScoreAnimalOnEntry(gs, animal, ev, newEntry) == false)
            {
                errorStr = "Scoring error";
                return new Result
                {
                    Ok = true,
                    Msg = errorStr,
                };
            }

            cds.AddCurrency(gs, CurrencyTypeId.Primary, -evdat.EntryFee, 0, TransTypeId.MoneyEvents, 0, animal.Id, "Entry", false, false, false, "");

            var eds = gs.fact.GetInstance<IVhorseEventDataService>();
            if (ev.Entries == null) ev.Entries = new List<EventEntry>();
            ev.Entries.Add(newEntry);
            // The event's stored entry count is kept equal to the in-memory entry list and saved
            // along with the new entry.
            ev.Data.Entries = ev.Entries.Count;
            eds.SaveEvent(gs, evdat);
            eds.SaveEventEntry(gs, newEntry);

            var ads = gs.fact.GetInstance<IAnimalDataService>();
            var suitAdds = new List<AnimalSuitability>();
            foreach (var suit in animal.AnimalSuitabilities)
            {
                var add = suit;
                // Only suitabilities keyed to this event's type gain 0.01 per entry; others are
                // saved unchanged.
                if (suit.BreedEventSuitabilityId == ev.Data.EventTypeId)
                {
                    add.SuitabilityAmount = suit.SuitabilityAmount + 0.01f;
                }
                suitAdds.Add(add);
            }
            animal.AnimalSuitabilities = suitAdds;
            ads.Save(gs, animal);

            return new Result
            {
                Ok = true,
                Data = newEntry,
            };
        }

        /// <summary>
        /// Gives a new entry its fixed score from the event type's stat, suitability, breed and
        /// class bonuses, then randomizes it. It returns false, without touching the entry, if the
        /// event is completed or any needed game data is missing.
        /// </summary>
        public bool ScoreAnimalOnEntry(GameState gs, Animal animal, EventFull ev, EventEntry ee)
        {
            if (gs == null || animal == null || ev == null || ee == null || ev.Data == null || ev.Data.Completed)
            {
                return false;
            }

            var paramGameData = gs.data as VhorseGameData;
            if (paramGameData == null)
            {
                return false;
            }

            var e = ev.Data;
            var type = paramGameData.Get<EventType>(e.EventTypeId);
            if (type == null)
            {
                return false;
            }

            var species = paramGameData.Get<SpeciesType>(animal.SpeciesTypeId);
            if (species == null)
            {
                return false;
            }

            var breed = paramGameData.Get<BreedType>(animal.BreedTypeId);
            if (breed == null)
            {
                return false;
            }

            double score = 0;

// Base Scoring


            if (type.BreedBonuses == null) type.BreedBonuses = new List<EventScoreBreedScaling>();
            // Missing bonus lists are replaced on the EventType itself, so later calls see empty
            // lists instead of null.
            if (type.ClassBonuses == null) type.ClassBonuses = new List<EventScoreClassScaling>();
            if (type.StatBonuses == null) type.StatBonuses = new List<EventScoreStatScaling>();
            if (type.SuitBonuses == null) type.SuitBonuses = new List<EventScoreSuitScaling>();

            // Half the animal's age is subtracted once for each stat bonus whose stat the animal
            // has.
            float ageFactor = animal.Age / 2;

            foreach (var statMod in type.StatBonuses)
            {
                var stat = animal.GetStat(statMod.AnimalStatTypeId);
                if (stat == null)
                {
                    continue;
                }
                // Example: a stat at 50 with scale 2 and bonus 10, for an animal aged 6, adds 50
                // times 2, plus 10, minus 3, which is 107.
                score += stat.Curr*statMod.Scale + statMod.Bonus - ageFactor;
            }

            foreach (var suitMod in type.SuitBonuses)
            {
                var suit = animal.GetSuit(suitMod.EventGroupTypeId);
                if (suit == null)
                {
                    continue;
                }
                // Suitability counts for a fifth of its scaled value: an amount of 20 with scale 1
                // and bonus 5 adds 5.
                score += (suit.SuitabilityAmount*suitMod.Scale + suitMod.Bonus)/5f;
            }


            foreach (var mod in type.BreedBonuses)
            {
                if (mod.BreedTypeId == animal.BreedTypeId)
                {
                    score += mod.Bonus;
                    // A matching breed bonus is added before multiplying, so everything scored so
                    // far is scaled too. A base of 107 with bonus 3 and scale 1.5 gives 165.
                    score *= mod.Scale;
                }
            }

            foreach (var mod in type.ClassBonuses)
            {
                // Class bonuses follow the breed's class, not anything stored on the animal, and
                // apply after breed bonuses in the same add-then-multiply way.
                if (mod.ClassTypeId == breed.VhorseClassTypeId)
                {
                    score += mod.Bonus;
                    score *= mod.Scale;
                }
            }


// Random Bonus
            for (int i = 0; i < 2; i++)
            {
                // Two separate draws between 0.9 and 1.1 are multiplied in, so the final score
                // ends up between 0.81 and 1.21 times the bonus total.
                score *= MathUtils.FloatRange(0.9f, 1.1f,
                    _scoreRand);
            }

// Set Score
            ee.Score = (int) score;
            ee.ScoreTime = DateTime.UtcNow;

            return true;
        }

        /// <summary>
        /// Places a bet from command parameters "animalid", "eventid" and "amount". Checking them
        /// is left to BetOnEvent.
        /// </summary>
        public Result BetOnEventComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);

            long animalId = comm.GetLong("animalid");
            long eventId = comm.GetLong("eventid");
            long amount = comm.GetLong("amount");

            var ded = gs.fact.GetInstance<IVhorseEventDataService>();
            var full = ded.LoadFullEvent(gs, eventId);
            if (full == null)
            {
                return new Result("Event not found", true);
            }

            return this.BetOnEvent(gs, full, animalId, amount);
        }

        /// <summary>
        /// Places one bet per user on an entered animal. The stake is taken from the caller at
        /// once, and the bet is stored for PayoutBets to settle.
        /// </summary>
        public Result BetOnEvent(GameState gs, EventFull full, long animalId, long amount)
        {
            if (gs == null || full == null || full.Data == null)
            {
                return new Result("Invalid data for event bet.", true);
            }
            var paramGameData = gs.data as VhorseGameData;
            if (paramGameData == null)
            {
                return new Result("Invalid game data for event bet.", true);
            }
            Domain.Vhorse.Event dat = full.Data;

            // Bets must lie between 100 and MaxPurse inclusive.
            if (amount < 100 || amount > MaxPurse)
            {
                return new Result("You must bet between " + StrUtils.PrintCommaValue(100) + " and " + StrUtils.PrintCommaValue(MaxPurse) + " on an event.", true);
            }

            var cds = gs.fact.GetInstance<CurrencyService>();
            var userCash = cds.GetQuantity(gs, CurrencyTypeId.Primary);
            if (userCash < amount)
            {
                return new Result("You don't have enough money!", true);
            }
            // Betting closes 30 seconds before the finish time, so a bet cannot land just as the
            // event becomes due for settlement.
            if (dat.Completed || dat.FinishTime < DateTime.UtcNow.AddSeconds(30))
            {
                return new Result("Betting has been closed on this event.", true);
            }

            if (full.Bets != null)
            {
                foreach (var existingBet in full.Bets)
                {
                    // A user may hold only one bet per event, on any animal.
                    if (existingBet.BettorId == gs.user.DatabaseId)
                    {
                        return new Result("You've already bet on this event.", true);
                    }
                }
            }

            EventEntry entry = null;
            if (full.Entries != null)
            {
                foreach (var animal in full.Entries)
                {
                    if (animal.AnimalId == animalId)
                    {
                        entry = animal;
                        break;
                    }
                }
            }
            if (entry == null)
            {
                return new Result("That animal isn't entered in the event.", true);
            }


            var bet = new EventBet();
            bet.Amount = amount;
            bet.AnimalId = animalId;
            bet.EventId = dat.Id;
            bet.BettorId = gs.user.DatabaseId;
            // The bet records the owner of the backed entry as well as the bettor.
            bet.OwnerId = entry.OwnerId;


            cds.AddCurrency(gs, CurrencyTypeId.Primary, -amount, 0, TransTypeId.MoneyEvents,0, -amount, "Bet", false, false, false, "");
            var ded = gs.fact.GetInstance<IVhorseEventDataService>();
            ded.SaveEventBet(gs, bet);

            // Success uses the same two-argument constructor as the errors above, with the bet
            // attached as Data.
            return new Result("OK", true)
            {
                Data = bet,
            };
        }

        /// <summary>
        /// Sends an amount to the bettor tagged "EventBetPayout". Nothing is sent for amounts under
        /// 1, for bets marked Paid, or when the bettor cannot be found.
        /// </summary>
        private void GiveBetPayout(GameState gs, EventBet bet, long amount, bool isReturning)
        {
            if (gs == null || gs.fact == null || gs.repoFact == null || amount < 1)
            {
                return;
            }
            if (bet == null)
            {
                return;
            }
            if (bet.Paid == true)
            {
                return;
            }

            var user = gs.fact.GetInstance<IUserService>();

            var u = user.LoadStubBy(gs, "DatabaseId", bet.BettorId.ToString());
            if (u == null)
            {
                return;
            }
            user.SendCurrencyToUser(gs, u.Id, CurrencyTypeId.Primary, amount, "EventBetPayout");
        }

        /// <summary>
        /// Shared by every instance and every entry scored through ScoreAnimalOnEntry.
        /// </summary>
        static MyRandom _scoreRand = new MyRandom();
    }
}
