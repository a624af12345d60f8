/*
 * Vhorse events are tested in two ways. One is a scripted PlayerRun client that clicks and types
 * on named screens against a live ServerRun. The other is a ServerFixture sharing that run's
 * repository, which runs commands directly, pays players and reads results back. HostEvent sets up
 * a paid host with a 1000-purse Flat Race and one entry, and FinishNow moves a finish time into
 * the past so the next turn scores the event. The money checks rest on a create charging a tenth
 * of the purse and each entry in a 1000-purse event costing 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Vhorse;
using Services;
using Services.Vhorse;
using Xunit;
using Event = Domain.Vhorse.Event;

namespace Games.Tests
{
	/// <summary>
	/// Vhorse events: search, view, create, enter and scoring on the server's turn, through the
	/// player and the game server; then the create, entry and prize rules.
	/// </summary>
	public class VhorseEventTests
	{
		private const string Prefix = "Vhorse";

		[Fact]
		public void CreateEventIsRefusedToFreeAccountsThenCheckedAndCreated()
		{
			using (ServerRun srv = new ServerRun(Prefix))
			{
				PlayerRun a = PlayerRun.NewUser(srv, Prefix, "Ann");
				// Ann has paid for nothing yet, so the create screen refuses her.
				Assert.Contains("ErrorText: Free accounts can not create events", FillCreate(a, "Ann Cup", "1000"));

				// The fixture shares the running server's repository, so PayStored writes money
				// where the client's server reads it.
				ServerFixture fx = new ServerFixture(Prefix, srv.Repo);
				GameState ann = fx.PayStored(a.GS.user.Id, 1000, 0, true);
				// a is replaced by the resumed run so that its session picks up the stored
				// payment.
				a = a.Resume();

				// FillCreate skips typing an empty name, so the create sees no name and shows the
				// missing-name error.
				Assert.Contains("ErrorText: You must enter an event name", FillCreate(a, "", "1000"));
				a.Do("type EventCreate EventNameInput Ann Cup");
				string s = a.Do("click EventCreate CreateEventButton");
				Assert.Contains("ErrorText: Event created", s);
				// The create charges a tenth of the 1000 purse: 1000 - 100 = 900.
				Assert.Contains("MoneyText: 900 Money", s);
				// A second create right after the first is refused.
				Assert.Contains("ErrorText: You recently created an event...", a.Do("click EventCreate CreateEventButton"));

				Event ev = Search(fx, ann, "Ann Cup").Single();
				Assert.Equal("Ann", ev.HostName);
				// For a 1000 purse the entry fee comes out at 100.
				Assert.Equal(100, ev.EntryFee);
			}
		}

		[Fact]
		public void SearchListsMatchingEventsAndClearEmptiesTheForm()
		{
			using (ServerRun srv = new ServerRun(Prefix))
			{
				Event ev = HostEvent(new ServerFixture(Prefix, srv.Repo), "Hal", "Spring Cup");
				PlayerRun b = PlayerRun.NewUser(srv, Prefix, "Ben");
				b.Do("click HUD EventsButton");
				// The lower-case "spring" still finds "Spring Cup", so the search ignores case.
				b.Do("type EventSearch EventNameInput spring");
				string s = b.Do("click EventSearch SearchEventsButton");
				Assert.Contains("ErrorText: Searching...", s);
				Assert.Contains("EventName" + ev.Id + ": Spring Cup, A Flat Race Event", s);
				Assert.Contains("FeePurse" + ev.Id + ": Purse: 3000  Entry Fee: 100", s);

				b.Do("type EventSearch EventNameInput autumn");
				Assert.DoesNotContain("Spring Cup", b.Do("click EventSearch SearchEventsButton"));
				b.Do("click EventSearch ClearButton");
				// Clear empties the name field, which is read back through the screen service.
				Assert.Equal(string.Empty, b.GS.fact.GetInstance<IScreenService>().GetText(b.GS, "EventSearch", "EventNameInput"));
			}
		}

		[Fact]
		public void ViewShowsTheEventWithEntriesAndMyHorses()
		{
			using (ServerRun srv = new ServerRun(Prefix))
			{
				Event ev = HostEvent(new ServerFixture(Prefix, srv.Repo), "Hal", "Spring Cup");
				PlayerRun b = PlayerRun.NewUser(srv, Prefix, "Ben");
				// The horse is claimed first so that the details list it under MyHorsesText0.
				string horse = b.ClaimHorse().Name;
				b.Do("click HUD EventsButton");
				b.Do("click EventSearch SearchEventsButton");
				string s = b.Do("click EventList EventDetails" + ev.Id);
				Assert.Contains("[EventShow]", s);
				Assert.Contains("Header: Spring Cup \\n A Flat Race Event", s);
				Assert.Contains("HostNameText: Hal", s);
				Assert.Contains("HorsesText0: Hal's Horse", s);
				// The one entry is the host's own horse, entered by HostEvent.
				Assert.Contains("DetailText: 1 entries", s);
				Assert.Contains("MyHorsesText0: " + horse, s);
			}
		}

		[Fact]
		public void EnterAHorseThenTheServersTurnScoresAndEachLogShowsThePlace()
		{
			using (ServerRun srv = new ServerRun(Prefix))
			{
				ServerFixture fx = new ServerFixture(Prefix, srv.Repo);
				Event ev = HostEvent(fx, "Hal", "Spring Cup");
				GameState cy = fx.NewPlayer("Cy");
				fx.Pay(cy, 500, 0, false);
				// Cy pays the 100 fee out of 500, and Save stores Cy's state so the turn and later
				// loads see the entry.
				Assert.IsType<EventEntry>(fx.Run1(cy, "EnterEvent", null, "animalid=" + fx.NewAnimal(cy, 1, true, 40).Id, "eventid=" + ev.Id).Data);
				fx.Save(cy);

				PlayerRun b = PlayerRun.NewUser(srv, Prefix, "Ben");
				b.ClaimHorse();
				b.Do("click HUD EventsButton");
				b.Do("click EventSearch SearchEventsButton");
				b.Do("click EventList EventDetails" + ev.Id);
				// Entering with no horse picked fails; picking the first of Ben's horses then
				// fails on money.
				Assert.Contains("ErrorText: No horse selected", b.Do("click EventShow EnterHorseButton"));
				b.Do("click EventShow MyHorsesText0");
				Assert.Contains("ErrorText: You don't have enough money to enter this event.", b.Do("click EventShow EnterHorseButton"));
				// PayStored changes only storage, yet the next click succeeds without a resume, so
				// the entry check sees the stored balance.
				GameState ben = fx.PayStored(b.GS.user.Id, 500, 0, false);
				Assert.Contains("ErrorText: Event Entered", b.Do("click EventShow EnterHorseButton"));
				// The three entries are the host's horse, Cy's and Ben's.
				Assert.Contains("DetailText: 3 entries", b.Do("click EventList EventDetails" + ev.Id));

				// The event's time comes: the next turn anyone takes on the server settles it.
				FinishNow(fx, cy, ev.Id);
				b.Do("click HUD TakeTurnButton");
				b.Do("click TakeTurn TakeTurnButton");

				EventFull full = fx.fact.GetInstance<IVhorseEventDataService>().LoadFullEvent(cy, ev.Id);
				Assert.True(full.Data.Completed);
				EventEntry winner = full.Entries.Single(e => e.Place == 1);
				// Ben and Cy each paid in 500 and one fee of 100, leaving 400. The host's 800 is
				// 1000 minus the 100 create charge and its own 100 fee, plus 45 from scoring. The
				// winner's owner also gets the 30 purse.
				Dictionary<long, long> expected = new Dictionary<long, long>() { { ben.user.DatabaseId, 400 }, { cy.user.DatabaseId, 400 }, { ev.HostId, 800 + 45 } };
				expected[winner.OwnerId] += 30;
				foreach (EventEntry e in full.Entries)
				{
					GameState owner = fx.Load(e.OwnerId.ToString(), true);
					Assert.Equal(expected[e.OwnerId], fx.Money(owner));
					// Each owner gets a notification naming the animal and the event, with the
					// place minus one as its amount, the same number the player log shows.
					Assert.Contains(owner.ch.CharacterNotifications, n => n.ActionId1 == e.AnimalId && n.ActionId2 == ev.Id && n.Amount == (e.Place - 1).ToString());
				}

				EventEntry bens = full.Entries.Single(e => e.OwnerId == ben.user.DatabaseId);
				// Resume reloads Ben's session so the log includes the notification written during
				// scoring.
				b = b.Resume();
				string s = b.Do("click HUD PlayerLogButton");
				Assert.Contains("An Animal finished an Event in place #" + (bens.Place - 1) + ".", s);
				s = b.Do("click PlayerLog EventDetails" + ev.Id);
				// Three purses are paid, one per entry, and row 0 is the winner with its 30.
				Assert.Contains("DetailText: Purses paid! (3)", s);
				Assert.Contains("NameText_0: " + winner.Name + " owned by " + winner.OwnerName, s);
				Assert.Contains("purseText_0:  30", s);
			}
		}

		[Fact]
		public void CreateChecksPurseAndLevels()
		{
			ServerFixture fx = new ServerFixture(Prefix);
			GameState gs = fx.NewPlayer("Hal");
			fx.Pay(gs, 1000, 0, true);
			// A purse of 5 is below the 10 to 100,000 range.
			Assert.Equal("The purse must be between 10 and 100,000.", fx.Run1(gs, "CreateEvent", new Event() { Name = "Tiny", Purse = 5, EventTypeId = 1 }).Msg);
			Assert.Equal("The min level cannot be more than the max level", fx.Run1(gs, "CreateEvent", new Event() { Name = "Odd", Purse = 100, EventTypeId = 1, MinLevel = 5, MaxLevel = 2 }).Msg);
			Event any = (Event)fx.Run1(gs, "CreateEvent", new Event() { Name = "Open", Purse = 100, EventTypeId = 1 }).Data;
			// An unset MaxLevel becomes the service's MaxEntryLevel.
			Assert.Equal(VhorseEventService.MaxEntryLevel, any.MaxLevel);
			// Only the valid create charges: a tenth of the 100 purse, 1000 - 10 = 990.
			Assert.Equal(990, fx.Money(gs));
		}

		[Fact]
		public void EntryChecksLevelsAndTwoHorsesPerOwner()
		{
			ServerFixture fx = new ServerFixture(Prefix);
			GameState gs = fx.NewPlayer("Hal");
			// 5000 covers both creates and all the entry fees.
			fx.Pay(gs, 5000, 0, true);
			Event high = (Event)fx.Run1(gs, "CreateEvent", new Event() { Name = "Elite", Purse = 100, EventTypeId = 1, MinLevel = 5, MaxLevel = 10 }).Data;
			Result r = fx.Run1(gs, "EnterEvent", null, "animalid=" + fx.NewAnimal(gs, 1, true, 40).Id, "eventid=" + high.Id);
			Assert.Null(r.Data);
			// A fresh animal is level 1, below this event's minimum of 5.
			Assert.Equal("Your animal is level 1 but must be at least level 5 to enter.", r.Msg);

			Event open = (Event)fx.Run1(gs, "CreateEvent", new Event() { Name = "Open", Purse = 100, EventTypeId = 1 }).Data;
			// The owner's first two horses are accepted, and the third is refused.
			for (int i = 0; i < 2; i++)
			{
				Assert.IsType<EventEntry>(fx.Run1(gs, "EnterEvent", null, "animalid=" + fx.NewAnimal(gs, 1, true, 40).Id, "eventid=" + open.Id).Data);
			}
			r = fx.Run1(gs, "EnterEvent", null, "animalid=" + fx.NewAnimal(gs, 1, true, 40).Id, "eventid=" + open.Id);
			Assert.Equal("You can only enter two horses per event.", r.Msg);
		}

		[Fact]
		public void ScoringWaitsForTheFinishTimeAndPaysOnce()
		{
			ServerFixture fx = new ServerFixture(Prefix);
			Event ev = HostEvent(fx, "Hal", "Cup");
			GameState cy = fx.NewPlayer("Cy");
			fx.Pay(cy, 1000, 0, false);
			for (int i = 0; i < 2; i++)
			{
				fx.Run1(cy, "EnterEvent", null, "animalid=" + fx.NewAnimal(cy, 1, true, 40).Id, "eventid=" + ev.Id);
			}
			fx.Save(cy);
			// This turn comes before FinishNow, so the event's time has not come and it stays
			// open.
			fx.Run1(cy, "TakeAnimalTurn");
			Assert.False(fx.fact.GetInstance<IVhorseEventDataService>().LoadFullEvent(cy, ev.Id).Data.Completed);

			FinishNow(fx, cy, ev.Id);
			fx.Run1(cy, "TakeAnimalTurn");
			// The second turn after the finish must not pay again, and the balances still match a
			// single payout.
			fx.Run1(cy, "TakeAnimalTurn");
			EventFull full = fx.fact.GetInstance<IVhorseEventDataService>().LoadFullEvent(cy, ev.Id);
			Assert.True(full.Data.Completed);
			EventEntry winner = full.Entries.Single(e => e.Place == 1);
			// The host gets 800 + 45 as in the client test, plus the 30 purse only if the host's
			// own horse wins.
			Assert.Equal(800 + 45 + (winner.OwnerId == ev.HostId ? 30 : 0), fx.Money(fx.Load(ev.HostId.ToString(), true)));
			// The winning animal records one win and the 30 it earned.
			Assert.Equal(1, fx.Load(cy, winner.AnimalId).Wins);
			Assert.Equal(30, fx.Load(cy, winner.AnimalId).Earnings);
		}

		/// <summary>
		/// A server-side host with money and a subscription creates a Flat Race with a purse of 1000
		/// and enters its own horse.
		/// </summary>
		private static Event HostEvent(ServerFixture fx, string host, string name)
		{
			GameState gs = fx.NewPlayer(host);
			fx.Pay(gs, 1000, 0, true);
			Event ev = (Event)fx.Run1(gs, "CreateEvent", new Event() { Name = name, Purse = 1000, EventTypeId = 1 }).Data;
			Animal a = fx.NewAnimal(gs, 1, false, 40);
			// The name is saved so that event screens list the entry as "Hal's Horse".
			a.Name = host + "'s Horse";
			fx.fact.GetInstance<IAnimalDataService>().Save(gs, a);
			Assert.IsType<EventEntry>(fx.Run1(gs, "EnterEvent", null, "animalid=" + a.Id, "eventid=" + ev.Id).Data);
			// The host's game state is stored after the create and the entry.
			fx.Save(gs);
			return ev;
		}

		private static string FillCreate(PlayerRun p, string name, string purse)
		{
			p.Do("click HUD EventsButton");
			p.Do("click EventSearch CreateButton");
			// The TypeText3 click chooses the event type before the name and purse are filled in.
			p.Do("click EventCreate TypeText3");
			// An empty name is left untyped, so the create sees no name.
			if (name.Length > 0)
			{
				p.Do("type EventCreate EventNameInput " + name);
			}
			p.Do("type EventCreate PurseInput " + purse);
			return p.Do("click EventCreate CreateEventButton");
		}

		private static IList<Event> Search(ServerFixture fx, GameState gs, string name)
		{
			// The name is passed inside an Event as the search pattern.
			return (IList<Event>)fx.Run1(gs, "SearchEvents", new Event() { Name = name }).Data;
		}

		private static void FinishNow(ServerFixture fx, GameState gs, long eventId)
		{
			IVhorseEventDataService ded = fx.fact.GetInstance<IVhorseEventDataService>();
			Event ev = ded.LoadFullEvent(gs, eventId).Data;
			// A finish time one minute in the past makes the event due, so the next turn scores it
			// once SaveEvent has stored the change.
			ev.FinishTime = DateTime.UtcNow.AddMinutes(-1);
			ded.SaveEvent(gs, ev);
		}
	}
}
