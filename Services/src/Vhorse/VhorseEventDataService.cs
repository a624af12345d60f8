using System;
using System.Collections.Generic;
using Domain;
using Domain.Vhorse;

namespace Services.Vhorse
{
	/// <summary>
	/// Events, their entries and bets in the server's repositories. Entries come back with the
	/// names of their event, animal and owner filled in for display.
	/// </summary>
	public class VhorseEventDataService : IVhorseEventDataService, IService
	{
		/// <summary>
		/// The filter is the Event in comm.Data. As the search screen sends it, EntryFee is the
		/// lowest purse, Purse the highest and MinLevel the level of the animal to enter.
		/// </summary>
		public IList<Event> SearchEvents(GameState gs, Command comm)
		{
			IQueryRepository<Event> repo = GetRepo<Event>(gs);
			if (repo == null || comm == null)
			{
				return new List<Event>();
			}

			List<QueryParams> parms = new List<QueryParams>();
			Event filter = comm.Data as Event;
			if (filter != null)
			{
				if (!string.IsNullOrEmpty(filter.Name))
				{
					parms.Add(new QueryParams("Name", filter.Name, "LIKE"));
				}
				if (!string.IsNullOrEmpty(filter.HostName))
				{
					parms.Add(new QueryParams("HostName", filter.HostName, "LIKE"));
				}
				if (filter.EntryFee > 0)
				{
					parms.Add(new QueryParams("Purse", filter.EntryFee, ">="));
				}
				if (filter.Purse > 0)
				{
					parms.Add(new QueryParams("Purse", filter.Purse, "<="));
				}
				if (filter.MinLevel > 0)
				{
					parms.Add(new QueryParams("MinLevel", filter.MinLevel, "<="));
					parms.Add(new QueryParams("MaxLevel", filter.MinLevel, ">="));
				}
				if (filter.EventTypeId > 0)
				{
					parms.Add(new QueryParams("EventTypeId", filter.EventTypeId));
				}
				if (filter.ClassTypeId > 0)
				{
					parms.Add(new QueryParams("ClassTypeId", filter.ClassTypeId));
				}
				if (filter.BreedTypeId > 0)
				{
					parms.Add(new QueryParams("BreedTypeId", filter.BreedTypeId));
				}
				parms.Add(new QueryParams("Completed", filter.Completed));
			}

			int start = comm.GetInt("startpos");
			if (start > 0)
			{
				parms.Add(new QueryParams(QueryParams.LimitStart, start));
			}
			return repo.LoadQuery(parms);
		}

		/// <summary>
		/// Events not yet completed whose finish time has passed.
		/// </summary>
		public IList<Event> LoadEventsToScore(GameState gs)
		{
			List<Event> result = new List<Event>();
			IQueryRepository<Event> repo = GetRepo<Event>(gs);
			if (repo == null)
			{
				return result;
			}
			IList<Event> open = repo.LoadQuery(new List<QueryParams>() { new QueryParams("Completed", false) });
			DateTime now = DateTime.UtcNow;
			foreach (Event ev in open)
			{
				if (ev.FinishTime <= now)
				{
					result.Add(ev);
				}
			}
			return result;
		}

		public IList<Event> LoadUserHostedEvents(GameState gs, long ownerId)
		{
			IQueryRepository<Event> repo = GetRepo<Event>(gs);
			if (repo == null)
			{
				return new List<Event>();
			}
			return repo.LoadQuery(new List<QueryParams>() { new QueryParams("HostId", ownerId) });
		}

		public IList<EventEntry> LoadAnimalEvents(GameState gs, long animalId)
		{
			IQueryRepository<EventEntry> repo = GetRepo<EventEntry>(gs);
			if (repo == null)
			{
				return new List<EventEntry>();
			}
			IList<EventEntry> entries = repo.LoadQuery(new List<QueryParams>() { new QueryParams("AnimalId", animalId) });
			FillNames(gs, entries, null);
			return entries;
		}

		/// <summary>
		/// Null when the event does not exist.
		/// </summary>
		public EventFull LoadFullEvent(GameState gs, long eventId)
		{
			IQueryRepository<Event> repo = GetRepo<Event>(gs);
			if (repo == null)
			{
				return null;
			}
			Event ev = repo.Load(eventId.ToString());
			if (ev == null)
			{
				return null;
			}

			EventFull full = new EventFull();
			full.Data = ev;
			IQueryRepository<EventEntry> entryRepo = GetRepo<EventEntry>(gs);
			if (entryRepo != null)
			{
				full.Entries = entryRepo.LoadQuery(new List<QueryParams>() { new QueryParams("EventId", eventId) });
				FillNames(gs, full.Entries, ev);
			}
			IQueryRepository<EventBet> betRepo = GetRepo<EventBet>(gs);
			if (betRepo != null)
			{
				full.Bets = betRepo.LoadQuery(new List<QueryParams>() { new QueryParams("EventId", eventId) });
			}
			return full;
		}

		public bool SaveEvent(GameState gs, Event ev)
		{
			IQueryRepository<Event> repo = GetRepo<Event>(gs);
			if (repo == null || ev == null)
			{
				return false;
			}
			return repo.Save(ev, "");
		}

		/// <summary>
		/// Saves the event, then each entry and bet; stops at the first failure.
		/// </summary>
		public bool SaveFullEvent(GameState gs, EventFull full)
		{
			if (full == null || !SaveEvent(gs, full.Data))
			{
				return false;
			}
			if (full.Entries != null)
			{
				foreach (EventEntry entry in full.Entries)
				{
					if (!SaveEventEntry(gs, entry))
					{
						return false;
					}
				}
			}
			if (full.Bets != null)
			{
				foreach (EventBet bet in full.Bets)
				{
					if (!SaveEventBet(gs, bet))
					{
						return false;
					}
				}
			}
			return true;
		}

		public bool SaveEventEntry(GameState gs, EventEntry entry)
		{
			IQueryRepository<EventEntry> repo = GetRepo<EventEntry>(gs);
			if (repo == null || entry == null)
			{
				return false;
			}
			return repo.Save(entry, "");
		}

		public bool SaveEventBet(GameState gs, EventBet bet)
		{
			IQueryRepository<EventBet> repo = GetRepo<EventBet>(gs);
			if (repo == null || bet == null)
			{
				return false;
			}
			return repo.Save(bet, "");
		}

		private IQueryRepository<T> GetRepo<T>(GameState gs)
		{
			if (gs == null || gs.repoFact == null)
			{
				return null;
			}
			return gs.repoFact.Find<T>() as IQueryRepository<T>;
		}

		/// <summary>
		/// Sets the event name, animal name and owner name of each entry from the stored rows; ev
		/// is the entries' event when they all share one, else each event is loaded.
		/// </summary>
		private void FillNames(GameState gs, IList<EventEntry> entries, Event ev)
		{
			if (entries == null || gs.fact == null)
			{
				return;
			}
			IQueryRepository<Event> eventRepo = GetRepo<Event>(gs);
			IQueryRepository<VhorseDataUser> userRepo = GetRepo<VhorseDataUser>(gs);
			IAnimalDataService animalData = gs.fact.GetInstance<IAnimalDataService>();
			foreach (EventEntry entry in entries)
			{
				Event entryEvent = ev;
				if (entryEvent == null && eventRepo != null)
				{
					entryEvent = eventRepo.Load(entry.EventId.ToString());
				}
				if (entryEvent != null)
				{
					entry.EventName = entryEvent.Name;
				}
				Animal animal = animalData == null ? null : animalData.LoadSimple(gs, entry.AnimalId);
				if (animal != null)
				{
					entry.Name = animal.Name;
				}
				VhorseDataUser owner = userRepo == null ? null : userRepo.Load(entry.OwnerId.ToString());
				if (owner != null)
				{
					entry.OwnerName = owner.Name;
				}
			}
		}
	}
}
