/*
 * Contract for event storage: searching, loading by owner, animal or id, and saving events,
 * entries and bets singly or as a full event.
 */
using System.Collections.Generic;

namespace Domain.Vhorse
{
	/// <summary>
	/// Loads and saves events, their entries and bets.
	/// </summary>
	public interface IVhorseEventDataService
	{
		IList<Event> SearchEvents(GameState gs, Command comm);
		/// <summary>
		/// Takes only the game state, with no filter argument.
		/// </summary>
		IList<Event> LoadEventsToScore(GameState gs);
		IList<Event> LoadUserHostedEvents(GameState gs, long ownerId);
		IList<EventEntry> LoadAnimalEvents(GameState gs, long animalId);
		EventFull LoadFullEvent(GameState gs, long eventId);
		bool SaveEvent(GameState gs, Event ev);
		bool SaveFullEvent(GameState gs, EventFull full);
		bool SaveEventEntry(GameState gs, EventEntry entry);
		bool SaveEventBet(GameState gs, EventBet bet);
	}
}
