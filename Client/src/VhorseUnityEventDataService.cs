/*
 * Serves event data on the client. Only SearchEvents, LoadFullEvent, LoadUserEvents and
 * LoadAnimalEvents send commands through ClientCommandService, and none of them return what the
 * server sends back. The other methods return fixed results. Bet, entry and event saves report
 * true, SaveFullEvent reports false, and the other loads give empty lists or null.
 */
using Domain.Vhorse;
using Domain;
using Services;
using System.Collections.Generic;

public class VhorseUnityEventDataService:IVhorseEventDataService
{
	public VhorseUnityEventDataService()
	{
	}

	public IList<EventBet> LoadEventBets (GameState gs, long eventId)
	{

		return new List<EventBet>();
	}

	public bool SaveEventBet(GameState gs, EventBet bet)
	{
		return true;
	}

	public IList<Event> LoadEventsToScore(GameState gs)
	{

		return null;
	}

	public IList<EventEntry> LoadEventEntries (GameState gs, long eventId)
	{

		return new List<EventEntry>();
	}

	public bool SaveEventEntry(GameState gs, EventEntry entry)
	{
		return true;
	}

	/// <summary>
	/// The caller builds the command, which is sent as is. An empty list comes back both when the
	/// guard fails and after sending.
	/// </summary>
	public IList<Event> SearchEvents(GameState gs,Command comm)
	{

		if (gs == null || gs.fact == null
		    || comm==null)
		{
			return new System.Collections.Generic.List<Event>();
		}

		ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();

		ccs.GetData(gs,comm);
		return new System.Collections.Generic.List<Event>();
	}

	public EventFull LoadFullEvent(GameState gs, long eventId)
	{

		// Ids of 0 or below are not sent and give null.
		if (gs == null || gs.fact == null || eventId < 1)
		{
			return null;
		}

		ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();

		Command comm = new Command();
		comm.Name = "LoadFullEvent";
		// The id travels as its decimal string, so 15 becomes "15".
		comm.SetVar("eventid",eventId.ToString());
		ccs.GetData(gs,comm);
		return null;
	}

	public bool SaveFullEvent(GameState gs, EventFull full)
	{

		return false;
	}

	public IList<Event> LoadUserEvents(GameState gs, long ownerId)
	{

		ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();

		Command comm = new Command();
		comm.Name = "LoadUserEvents";
		comm.SetVar("userid",ownerId.ToString());
		ccs.GetData(gs,comm);
		return null;
	}

	public IList<Event> LoadUserHostedEvents(GameState gs, long ownerId)
	{
		
		return new System.Collections.Generic.List<Event>();
	}

	public IList<EventEntry> LoadAnimalEvents(GameState gs, long animalId)
	{

		ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();

		Command comm = new Command();
		comm.Name = "LoadAnimalEvents";
		comm.SetVar("animalid",animalId.ToString());
		ccs.GetData(gs,comm);
		return null;
	}

	public Domain.Vhorse.Event LoadEvent(GameState gs, long eventId)
	{

		return null;
	}

	public bool SaveEvent(GameState gs, Domain.Vhorse.Event ev)
	{

		return true;
	}
}
