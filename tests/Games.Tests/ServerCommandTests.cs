/*
 * Each server command family runs end to end here. A ServerFixture built for the Vhorse prefix
 * creates players, seeds animals and money, and runs named commands with a payload object and
 * "key=value" arguments. Each command returns results whose Ok, Name, Msg and Data the tests
 * check. Most tests first run a command before paying and expect it to be refused. They then pay,
 * run it again and check both the returned data and what Load or Money read back from storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Guilds;
using Domain.Rpg;
using Domain.Vhorse;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// One command family each, run through the real setup, the dispatcher and SQLite.
	/// </summary>
	public class ServerCommandTests
	{
		/// <summary>
		/// xUnit builds a new class instance for each test, so every test gets its own fixture, and
		/// names reused across tests, such as Ann, do not collide.
		/// </summary>
		private ServerFixture srv = new ServerFixture("Vhorse");

		[Fact]
		public void Guilds_CreateThenShowAndSearch()
		{
			GameState gs = srv.NewPlayer("Ann");
			Guild guild = new Guild() { Name = "Riders", OwnerId = gs.user.DatabaseId };
			// Nothing has been paid in yet, so this first create is expected to be refused.
			Result refused = srv.Run1(gs, "CreateGuild", guild);
			Assert.False(refused.Ok);
			srv.Pay(gs, 0, 550, true);

			// Run returns every result the command produced: the guild view comes first, a
			// currency change is among the rest, and the token balance is expected to end at 500.
			IList<Result> created = srv.Run(gs, "CreateGuild", guild);
			Assert.Equal("ShowGuild", created[0].Name);
			Assert.Equal(500, gs.user.Tokens);
			Assert.Contains(created, r => r.Name == "AddCurrency");
			long id = ((FullGuild)created[0].Data).Data.Id;

			FullGuild full = (FullGuild)srv.Run1(gs, "ShowGuild", null, "guildid=" + id).Data;
			Assert.Equal("Riders", full.Data.Name);
			// A new guild is expected to come with five tiers and its creator as the only member.
			Assert.Equal(5, full.Tiers.Count);
			Assert.Equal(gs.user.DatabaseId, full.Members.Single().UserId);

			// The trailing % acts as a LIKE wildcard, so the prefix "Rid" finds "Riders".
			IList<Guild> found = (IList<Guild>)srv.Run1(gs, "SearchGuilds", null, "guildname=Rid%").Data;
			Assert.Equal(id, found.Single().Id);
		}

		[Fact]
		public void Animals_ClaimFreeThenBreed()
		{
			GameState gs = srv.NewPlayer("Bea");
			AnimalFull free = (AnimalFull)srv.Run1(gs, "ClaimFreeAnimal").Data;
			Assert.Equal("Bessie", free.Data.Name);
			// Ownership is checked on the stored row, not just on the returned object.
			Assert.Equal(gs.user.DatabaseId, srv.Load(gs, free.Data.Id).OwnerId);

			// The bool marks the female and 48 is the age; the breeding rules refuse an age of 24
			// and accept 48.
			Animal mare = srv.NewAnimal(gs, 1, true, 48);
			Animal stallion = srv.NewAnimal(gs, 1, false, 48);
			string[] parents = { "motherid=" + mare.Id, "fatherid=" + stallion.Id };
			// Before the subscription flag is paid in, breeding returns no data.
			Assert.Null(srv.Run1(gs, "BreedAnimals", null, parents).Data);
			srv.Pay(gs, 0, 0, true);

			AnimalFull foal = (AnimalFull)srv.Run1(gs, "BreedAnimals", null, parents).Data;
			Assert.Equal(mare.Id, foal.Data.MotherId);
			Assert.Equal(stallion.Id, foal.Data.FatherId);
			// A foal starts at age -12; each turn adds one, so it reaches zero after twelve turns.
			Assert.Equal(-12, srv.Load(gs, foal.Data.Id).Age);
			Assert.True(srv.Load(gs, mare.Id).BreedingVal > 0);
			// Breeding the same pair again straight away returns no data.
			Assert.Null(srv.Run1(gs, "BreedAnimals", null, parents).Data);
		}

		[Fact]
		public void AnimalCare_TrainNameMove()
		{
			GameState gs = srv.NewPlayer("Cal");
			Animal a = srv.NewAnimal(gs, 1, true, 48);
			string id = "animalid=" + a.Id;

			Animal trained = (Animal)srv.Run1(gs, "TrainAnimal", null, id, "trainingtypeid=1").Data;
			Assert.True(trained.Stats.First(s => s.AnimalStatTypeId == 1).Bonus > 0);
			// One training session costs 10 energy, read back from storage; a second session right
			// after is refused.
			Assert.Equal(a.Energy - 10, srv.Load(gs, a.Id).Energy);
			Assert.False(srv.Run1(gs, "TrainAnimal", null, id, "trainingtypeid=1").Ok);

			Assert.Equal("NameAnimal", srv.Run1(gs, "NameAnimal", null, id, "name=Star").Name);
			// "ab" is under the three-character minimum, so the stored name stays Star.
			srv.Run(gs, "NameAnimal", null, id, "name=ab");
			Assert.Equal("Star", srv.Load(gs, a.Id).Name);

			srv.Run(gs, "MoveAnimal", null, id);
			// Moving a stabled horse sets Tied, which is how being in the pasture is stored.
			Assert.True(srv.Load(gs, a.Id).HasFlag(AnimalFlag.Tied));
		}

		[Fact]
		public void Market_ListBidAccept()
		{
			GameState seller = srv.NewPlayer("Dan");
			GameState buyer = srv.NewPlayer("Eve");
			Animal a = srv.NewAnimal(seller, 1, false, 48);
			// The second listing leaves out isstud, which clears the ForStud flag set by the first
			// listing; the price stays at 500.
			srv.Run(seller, "MarketAnimal", null, "animalid=" + a.Id, "price=500", "isstud=1", "issale=1");
			srv.Run(seller, "MarketAnimal", null, "animalid=" + a.Id, "price=500", "issale=1");
			Assert.Equal(500, srv.Load(seller, a.Id).Price);
			Assert.False(srv.Load(seller, a.Id).HasFlag(AnimalFlag.ForStud));

			Assert.Null(srv.Run1(buyer, "PlaceBid", null, "animalid=" + a.Id, "bidamount=600").Data);
			srv.Pay(buyer, 1000, 0, false);
			// The 600 bid is taken from the 1000 paid in as soon as it is placed, leaving 400.
			AnimalBids bid = (AnimalBids)srv.Run1(buyer, "PlaceBid", null, "animalid=" + a.Id, "bidamount=600").Data;
			Assert.Equal(400, srv.Money(buyer));

			// A bid on a horse that no longer loads is kept, and cancelling it gives the money back.
			AnimalBids gone = (AnimalBids)srv.Run1(buyer, "PlaceBid", null, "animalid=999999", "bidamount=100").Data;
			srv.Run(buyer, "RemoveBid", null, "bidid=" + gone.Id);
			Assert.Equal(400, srv.Money(buyer));

			// Only the seller may accept. The buyer's attempt returns no data, and the seller's
			// accept transfers the horse and credits the 600 bid.
			Assert.Null(srv.Run1(buyer, "AcceptBid", null, "bidid=" + bid.Id).Data);
			srv.Run(seller, "AcceptBid", null, "bidid=" + bid.Id);
			Assert.Equal(buyer.user.DatabaseId, srv.Load(seller, a.Id).OwnerId);
			Assert.Equal(600, srv.Money(seller));
		}

		[Fact]
		public void Events_CreateEnterSearch()
		{
			GameState gs = srv.NewPlayer("Fay");
			Animal a = srv.NewAnimal(gs, 1, false, 48);
			Event ev = new Event() { Name = "Spring Cup", Purse = 1000, EventTypeId = 1 };
			Assert.Null(srv.Run1(gs, "CreateEvent", ev).Data);
			srv.Pay(gs, 1000, 0, true);

			Event created = (Event)srv.Run1(gs, "CreateEvent", ev).Data;
			Assert.Equal(900, srv.Money(gs));
			EventEntry entry = (EventEntry)srv.Run1(gs, "EnterEvent", null, "animalid=" + a.Id, "eventid=" + created.Id).Data;
			Assert.Equal(a.Id, entry.AnimalId);
			Assert.Equal(800, srv.Money(gs));
			Assert.Null(srv.Run1(gs, "EnterEvent", null, "animalid=" + a.Id, "eventid=" + created.Id).Data);

			IList<Event> found = (IList<Event>)srv.Run1(gs, "SearchEvents", new Event() { Name = "Spring%" }).Data;
			Assert.Equal(created.Id, found.Single().Id);
		}

		[Fact]
		public void Buddies_RequestConfirmList()
		{
			GameState ann = srv.NewPlayer("Ann");
			GameState bob = srv.NewPlayer("Bob");
			// A one-sided request succeeds, but nobody is listed until the other player asks back.
			Assert.True(srv.Run1(ann, "AddBuddy", null, "buddyid=" + bob.user.DatabaseId).Ok);
			Assert.Empty((IList<Buddy>)srv.Run1(ann, "LoadMyBuddys").Data);

			srv.Run(bob, "AddBuddy", null, "buddyid=" + ann.user.DatabaseId);
			Buddy b = ((IList<Buddy>)srv.Run1(ann, "LoadMyBuddys").Data).Single();
			// BuddyId is held as a string, hence the ToString.
			Assert.Equal(bob.user.DatabaseId.ToString(), b.BuddyId);
		}

		[Fact]
		public void Turn_AgesOwnAnimals()
		{
			GameState gs = srv.NewPlayer("Gil");
			Animal a = srv.NewAnimal(gs, 1, true, 48);
			Result res = srv.Run1(gs, "TakeAnimalTurn");
			Assert.Equal(49, srv.Load(gs, a.Id).Age);
			// One turn adds one to each owned animal's age, and the message reports the new age.
			Assert.Contains("49", res.Msg);
		}

		[Fact]
		public void World_LoadWorldAndZone()
		{
			GameState gs = srv.NewPlayer("Hal");
			VhorseWorldAndZoneData w = (VhorseWorldAndZoneData)srv.Run1(gs, "LoadWorldAndZone", null, "worldid=1", "zoneid=10000").Data;
			Assert.Equal(1, w.WorldData.Id);
			Assert.Equal(10000, w.ZoneData.Id);
			// World 9 paired with zone 10000 is refused.
			Assert.False(srv.Run1(gs, "LoadWorldAndZone", null, "worldid=9", "zoneid=10000").Ok);
		}

		[Fact]
		public void UserData_LoadFullUser()
		{
			GameState gs = srv.NewPlayer("Ivy");
			GameState other = srv.NewPlayer("Jon");
			Animal a = srv.NewAnimal(other, 1, true, 48);
			// Loading another player by user and character id also returns that player's animals.
			VhorseDataUserFull full = (VhorseDataUserFull)srv.Run1(gs, "LoadFullUser", null, "userid=" + other.user.DatabaseId, "charid=" + other.ch.Id).Data;
			Assert.Equal(other.user.Id, full.Data.UserId);
			Assert.Equal(a.Id, full.Animals.Single().Id);
		}

		[Fact]
		public void Tutorial_StartThenFinish()
		{
			GameState gs = srv.NewPlayer("Kim");
			CharacterTutorial ct = (CharacterTutorial)srv.Run1(gs, "StartTutorial", null, "tutorialname=gettingstarted").Data;
			Assert.False(ct.Completed);
			Assert.True(((CharacterTutorial)srv.Run1(gs, "FinishTutorial", null, "tutorialid=" + ct.TutorialId).Data).Completed);
			// A finished tutorial cannot be started again.
			Assert.Null(srv.Run1(gs, "StartTutorial", null, "tutorialname=gettingstarted").Data);
		}

		[Fact]
		public void Map_SaveOwnMapOnly()
		{
			GameState gs = srv.NewPlayer("Lea");
			// CurrId lists the character's map ids separated by spaces; SaveMap accepts M2 because
			// it is listed and refuses Other because it is not.
			gs.ch.Maps = new CharacterMapList() { CurrId = "M1 M2" };
			Map map = new Map() { Id = "M2" };
			map.Tiles.Add(new Tile());
			Result saved = srv.Run1(gs, "SaveMap", map);
			// The message is passed so that a failed save shows its reason.
			Assert.True(saved.Ok, saved.Msg);
			// The single tile is read back directly from the repository.
			Assert.Single(srv.repoFact.Find<Map>().Load("M2").Tiles);
			Assert.False(srv.Run1(gs, "SaveMap", new Map() { Id = "Other" }).Ok);
		}
	}
}
