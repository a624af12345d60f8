/*
 * Tests drive the Vhorse client with PlayerRun text commands ("click Screen Button", "type Screen
 * Input text", "check Screen Box true", "show") against a game server. Each command returns the
 * described screens, and the tests check that text together with the records read back from the
 * server repository. Each test builds its own ServerRun and disposes it at the end, and most begin
 * by claiming Bessie so the user owns one horse. Private helpers chain these steps: Give changes
 * the stored character and logs in again, Pair buys a foundation pair, and Sell, Name, TakeTurns
 * and Breed press fixed button sequences. The last test skips the UI and calls server jobs through
 * ServerFixture, reading the job's Msg.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Domain;
using Domain.Vhorse;
using Services;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// The Vhorse horse jobs through the player and the game server: claim, search and browse, view,
	/// move, name, train, market, buy, bid, accept, release, breed, foundation pair, take a turn;
	/// then the breeding rules the server checks.
	/// </summary>
	public class VhorseHorseTests
	{
		[Fact]
		public void ClaimsTheFreeFirstHorse()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				Assert.Contains("HowToPlayText: You can go riding now!", a.Do("click MainMenu NewGameButton"));
				// A new user owns exactly one animal once the game starts, so Single picks it.
				// Stored reloads that animal from the server, which shows the claim was saved and
				// not only shown on the client.
				Animal bessie = Stored(srv, a.GS.fullAnimals.Single().Data.Id);
				Assert.Equal("Bessie", bessie.Name);
				Assert.Equal(a.GS.user.DatabaseId, bessie.OwnerId);
				// The claimed horse also becomes the character's current riding animal in the
				// stored character record.
				Assert.Equal(bessie.Id, srv.Repo.Find<VhorseCharacter>().Load(a.GS.ch.Id).CurrentRidingAnimalId);
			}
		}

		[Fact]
		public void SearchesAndBrowsesStablesAndPasture()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				long id = a.ClaimHorse().Id;
				// Right after the claim the horse is in the stables, so the pasture list has no
				// horse rows. Moving it sets the Tied flag, as MovesAHorseToPastureAndBack shows.
				Assert.Contains("ViewHorseLabel" + id + ": Bessie (Horse)", a.Do("click HUD StablesButton"));
				Assert.DoesNotContain("ViewHorseLabel", a.Do("click HUD PastureButton"));

				a.Do("click HUD SearchAnimalsButton");
				a.Do("type AnimalSearch HorseNameInput Bess");
				string s = a.Do("click AnimalSearch SearchAnimalButton");
				Assert.Contains("Header: 1 Results", s);
				// Bessie starts at 15 years 0 months, which is 180 months. One turn later she is
				// stored as 181, as TakesATurnThatAgesTheHorses checks.
				Assert.Contains("bViewHorseLabel" + id + ": 15Yr 0Mo", s);
				a.Do("check AnimalSearch ForStudInput true");
				// These filters are set only so the Clear button has something to reset. The empty
				// HorseNameInput then confirms the reset.
				a.Do("type AnimalSearch PlayerIdInput " + (a.GS.user.DatabaseId + 1));
				Assert.Contains("HorseNameInput: \"\"", a.Do("click AnimalSearch ClearButton"));
				// Cleared, the search lists every horse: the four core horses and Bessie.
				Assert.Contains("Header: 5 Results", a.Do("click AnimalSearch SearchAnimalButton"));
				// Bessie is 15 years old and the core horses are excluded too, so a minimum age of
				// 16 leaves no results.
				a.Do("type AnimalSearch AgeMinInput 16");
				Assert.Contains("Header: 0 Results", a.Do("click AnimalSearch SearchAnimalButton"));
			}
		}

		[Fact]
		public void ViewsAHorseItsFoalsAndEventsAndTurnsIt()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				long id = a.ClaimHorse().Id;
				string s = a.ShowHorse(id);
				Assert.Contains("Header: (" + id + ") Bessie (Horse)", s);
				Assert.Contains("model Horse1(Clone)", s);
				Assert.Contains("showDesc: Earnings: 0 W/P/S (total events): 0/0/0 (0)", s);
				UnityEngine.Transform horse = UnityEngine.GameObject.Find("Horse1(Clone)").transform;
				float before = horse.eulerAngles.y;
				a.Do("click AnimalShow RotateHorseRight");
				// Adding 360 and taking the remainder keeps the difference positive when the angle
				// wraps past 0. For example, 355 to 9 gives (9 − 355 + 360) % 360 = 14, which lies
				// inside the 10 to 20 degree step.
				Assert.InRange((horse.eulerAngles.y - before + 360f) % 360f, 10f, 20f);
				// The event and its entry are written straight to the repository. The Events
				// button then has to read them from the server, and it shows the entry as pending.
				Event cup = new Event() { Name = "Spring Cup" };
				srv.Repo.Find<Event>().Save(cup);
				srv.Repo.Find<EventEntry>().Save(new EventEntry() { EventId = cup.Id, AnimalId = id });
				Assert.Contains("EventName" + cup.Id + ": Spring Cup, A  (Pending)", a.Do("click AnimalShow EventsButton"));
				Assert.Contains("Header: 0 Results", a.Do("click AnimalShow FoalsButton"));
			}
		}

		[Fact]
		public void MovesAHorseToPastureAndBack()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				long id = a.ClaimHorse().Id;
				Assert.Contains("MoveButton: Move to Pasture", a.ShowHorse(id));
				Assert.Contains("MoveButton: Move to Stables", a.Do("click AnimalShow MoveButton"));
				Assert.Contains("ViewHorseLabel" + id, a.Do("click HUD PastureButton"));
				// Moving to the pasture is stored as the Tied flag on the animal.
				Assert.True(Stored(srv, id).HasFlag(AnimalFlag.Tied));
			}
		}

		[Fact]
		public void NamesAnUnnamedHorse()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				// Currency 100000 is what a foundation pair purchase requires (see
				// BuysAFoundationPairWithAFoundationPairToken). One unit pays for the single Pair
				// below.
				PlayerRun a = Give(srv, PlayerRun.NewUser(srv, "Vhorse", "Alicea"), 100000, 1);
				// Index 1 of Pair is the mare. Foundation horses come unnamed, which makes her a
				// naming target.
				long mare = Pair(a)[1];
				a.ShowHorse(mare);
				a.Do("type AnimalShow AnimalNameInput ab");
				// "ab" has two characters, fewer than the three the message asks for.
				Assert.Contains("NameMessage: Naming error, under 3 chars or over 40 chars?", a.Do("click AnimalShow SaveName"));
				a.Do("type AnimalShow AnimalNameInput Starlight");
				string s = a.Do("click AnimalShow SaveName");
				Assert.Contains("Header: Starlight", s);
				Assert.Contains("NameMessage: Animal name changed", s);
				Assert.Equal("Starlight", Stored(srv, mare).Name);
			}
		}

		[Fact]
		public void TrainsAHorseAndSpendsALevelUpBoost()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				long id = a.ClaimHorse().Id;
				a.ShowHorse(id);
				a.Do("click AnimalShow TypeText1");
				// The regex expects the stat's bonus text to end in "+0.5" after one training.
				// Training costs energy, and the stored value is then 90.
				Assert.Matches("bonnums1: \\+[0-9.]+\\+0\\.5", a.Do("click AnimalShow TrainAnimal"));
				Animal trained = Stored(srv, id);
				Assert.Equal(90, trained.Energy);
				Assert.True(trained.GetStat(1).Bonus > 0);

				// The new horse has exactly one level-up boost. Spending it on LevelAnimal2 leaves
				// 0 available and LevelPointsUsed at 1.
				string s = a.Do("click AnimalShow LevelAnimal2");
				Assert.Contains("ErrorText: LevelUp Boost Spent", s);
				Assert.Contains("ptsavail: Available LevelUp Boosts: 0", s);
				Assert.Equal(1, Stored(srv, id).LevelPointsUsed);
			}
		}

		[Fact]
		public void PutsAHorseOnTheMarket()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				long id = a.ClaimHorse().Id;
				a.ShowHorse(id);
				a.Do("type AnimalShow mktprice 300");
				// A price alone is refused until the For Sale box is ticked. The two spaces after
				// "ErrorText:" are part of the message as the game shows it.
				Assert.Contains("ErrorText: Please check For Sale to confirm", a.Do("click AnimalShow MarketButton"));
				a.Do("check AnimalShow forsaleBox true");
				Assert.Contains("ErrorText:  Animal on Marketplace.", a.Do("click AnimalShow MarketButton"));
				Assert.Equal(300, Stored(srv, id).Price);
			}
		}

		[Fact]
		public void BuysAHorseOnSaleWhenItCanPay()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				long id = Sell(a, a.ClaimHorse().Id, 300);
				PlayerRun b = PlayerRun.NewUser(srv, "Vhorse", "Bobby");
				b.ShowHorse(id);
				// A new user has 0 coins, so the 300 price can't be paid.
				Assert.Contains("ErrorText:  You can not afford this.", b.Do("click AnimalShow BuyButton"));

				// Give logs Bobby in again, so the horse page is reopened on the new session
				// before buying.
				b = Give(srv, b, CurrencyType.SuperbucksId, 500);
				b.ShowHorse(id);
				Assert.Contains("ErrorText: Animal Purchased!", b.Do("click AnimalShow BuyButton"));
				Assert.Equal(b.GS.user.DatabaseId, Stored(srv, id).OwnerId);
				// The buyer pays 300 of 500 and keeps 200. The seller, starting from 0, gets 300
				// and only sees it after Resume reloads from the server.
				Assert.Contains("MoneyText: 200 Money", b.Do("show"));
				Assert.Contains("MoneyText: 300 Money", a.Resume().Screens);
			}
		}

		[Fact]
		public void PlacesRemovesAndListsBids()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				long id = Sell(a, a.ClaimHorse().Id, 300);
				PlayerRun b = Give(srv, PlayerRun.NewUser(srv, "Vhorse", "Bobby"), CurrencyType.SuperbucksId, 500);
				b.ShowHorse(id);
				// A negative amount is refused before any balance check. 900 is then refused
				// because Bobby holds only 500.
				b.Do("type AnimalShow bidamount -5");
				Assert.Contains("ErrorText: Error with bid amount!", b.Do("click AnimalShow BidButton"));
				b.Do("type AnimalShow bidamount 900");
				Assert.Contains("ErrorText: You can not afford this.", b.Do("click AnimalShow BidButton"));

				b.ShowHorse(id);
				b.Do("type AnimalShow bidamount 200");
				string s = b.Do("click AnimalShow BidButton");
				// The bid moves the coins into escrow at once: 500 − 200 = 300 shown. Removing the
				// bid restores the 500.
				Assert.Contains("ErrorText: Bid Placed! Coins are in escrow.", s);
				Assert.Contains("MoneyText: 300 Money", s);
				b.Do("click AnimalShow CloseButton");
				b.Do("click HUD RanchButton");
				// The player's bids list links back to the horse page through ViewHorseButton plus
				// the horse id.
				Assert.Contains("bid1: Bid of 200 coins on Animal #" + id, b.Do("click PlayerShow BidsButton"));
				Assert.Contains("[AnimalShow]", b.Do("click PlayerBids ViewHorseButton" + id));

				s = b.ShowHorse(id);
				Assert.Contains("bidlabel: You have a bid for 200 coins", s);
				// RemoveBid1 and AcceptBid1 address the first bid in the list, not a bid id.
				s = b.Do("click AnimalShow RemoveBid1");
				Assert.Contains("ErrorText: Bid Removed", s);
				Assert.Contains("MoneyText: 500 Money", s);
			}
		}

		[Fact]
		public void AcceptsABidOnMyHorse()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				long id = a.ClaimHorse().Id;
				PlayerRun b = Give(srv, PlayerRun.NewUser(srv, "Vhorse", "Bobby"), CurrencyType.SuperbucksId, 500);
				long bobby = b.GS.user.DatabaseId;
				b.ShowHorse(id);
				b.Do("type AnimalShow bidamount 250");
				b.Do("click AnimalShow BidButton");

				// Alicea logs in again so her session loads Bobby's bid from the server.
				a = a.Resume();
				a.ShowHorse(id);
				Assert.Contains("bid1: Bid of 250 coins by Bobby", a.Do("click AnimalShow BidsButton"));
				string s = a.Do("click AnimalBids AcceptBid1");
				Assert.Contains("ErrorText: Animal Sold!", s);
				// Alicea's 0 coins become the bid's 250. Her only horse is gone from fullAnimals
				// and is stored under Bobby.
				Assert.Contains("MoneyText: 250 Money", s);
				Assert.Empty(a.GS.fullAnimals);
				Assert.Equal(bobby, Stored(srv, id).OwnerId);
			}
		}

		[Fact]
		public void ReleasesAHorseAfterItsIdIsTyped()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				long id = a.ClaimHorse().Id;
				a.ShowHorse(id);
				// Typing a different id (id + 1) refuses the release, and the horse stays with its
				// owner.
				a.Do("type AnimalShow releaseId " + (id + 1));
				Assert.Contains("ErrorText: Please enter correct Animal ID to confirm", a.Do("click AnimalShow ReleaseButton"));
				Assert.Equal(a.GS.user.DatabaseId, Stored(srv, id).OwnerId);
				a.Do("type AnimalShow releaseId " + id);
				Assert.Contains("ErrorText: Animal Released!", a.Do("click AnimalShow ReleaseButton"));
				Assert.Empty(a.GS.fullAnimals);
				// A released horse goes to the community owner, not to nobody.
				Assert.Equal(AnimalConstants.CommunityOwnerId, Stored(srv, id).OwnerId);
			}
		}

		[Fact]
		public void BreedsAMareAndAStallionOnceOldEnough()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				// Two foundation tokens are given because two pairs are bought below: an Arabian
				// pair (its mare) and a Thoroughbred pair (its stallion).
				PlayerRun a = Give(srv, PlayerRun.NewUser(srv, "Vhorse", "Alicea"), 100000, 2);
				// An Arabian mare and a Thoroughbred stallion, named so that each is first in its list.
				long mare = Name(a, Pair(a, "Arabian")[1], "Bella");
				long stallion = Name(a, Pair(a)[0], "Ace");
				a.Do("click HUD RanchButton");
				// Owning horses is not enough: without currency 100001 the breeding is refused.
				Assert.Contains("ErrorText: You aren't a subscriber or don't have any breedings left!", Breed(a));
				// One unit of currency 100001 lets the next attempt get past that check.
				a = Give(srv, a, 100001, 1);
				a.Do("click HUD RanchButton");
				// Two-year-olds are not offered: no mother can be picked.
				Assert.Contains("ErrorText: Missing mother", Breed(a));
				// Both screens are closed because TakeTurns starts from the HUD button.
				a.Do("click AnimalBreed CloseButton");
				a.Do("click PlayerShow CloseButton");
				// Foundation horses start at 24 months, and 12 turns make them 36.
				// BreedingRefusesYoungAnimalsAndWrongSexes refuses a 24-month filly, while here 36
				// months is accepted.
				TakeTurns(a, 12);
				a.Do("click HUD RanchButton");
				Assert.Contains("ErrorText: Animals succesfully bred!", Breed(a));
				// The foal is found by its mother's id because the other animals have no such
				// link.
				Animal foal = a.GS.fullAnimals.Select(f => f.Data).Single(x => x.MotherId == mare);
				Assert.Equal(stallion, foal.FatherId);
				Assert.Equal(79, Stored(srv, foal.Id).BreedTypeId);
				// The foal is stored with a negative age of −12 right after breeding.
				Assert.Equal(-12, Stored(srv, foal.Id).Age);
				// Breeding raises the mare's stored BreedingVal above zero.
				Assert.True(Stored(srv, mare).BreedingVal > 0);
				string s = a.ShowHorse(foal.Id);
				// The foal's page links its sire and dam as buttons named by their ids.
				Assert.Contains("ViewHorseButton" + stallion + ": Sire: Ace", s);
				Assert.Contains("ViewHorseButton" + mare + ": Dam: Bella", s);
			}
		}

		[Fact]
		public void BuysAFoundationPairWithAFoundationPairToken()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				a.Do("click HUD RanchButton");
				a.Do("click PlayerShow FoundationPairButton");
				// The C# literal "\\n" is a backslash followed by n. The screen text holds those
				// two characters, not a line break.
				Assert.Contains("ErrorText: You can't buy a foundation pair at the moment.\\nYou need 1 Foundation Pair to purchase this!",
					a.Do("click BuyFoundies FoundationPairButton"));
				a = Give(srv, a, 100000, 1);
				long[] pair = Pair(a);
				Assert.Contains("ViewHorseLabel" + pair[0] + ": Unnamed (Horse)", a.Do("click HUD StablesButton"));
				// Foundation horses are two years old and unnamed. pair[1] is the mare of the
				// default Thoroughbred pair.
				Assert.Contains("bViewHorseLabel" + pair[1] + ": 2Yr 0Mo Thoroughbred Mare", a.Screens);
			}
		}

		[Fact]
		public void TakesATurnThatAgesTheHorses()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				long id = a.ClaimHorse().Id;
				a.Do("click HUD TakeTurnButton");
				// One turn ages Bessie from 180 to 181 months, and the summary reports her energy
				// as 100.
				Assert.Contains("Bessie [" + id + "] is 181 Mo. old; Energy: 100", a.Do("click TakeTurn TakeTurnButton"));
				Assert.Equal(181, Stored(srv, id).Age);
			}
		}

		[Fact]
		public void BreedingRefusesYoungAnimalsAndWrongSexes()
		{
			// ServerFixture calls the server's jobs directly without the player UI. Run1 returns
			// one result, whose Msg carries the refusal.
			ServerFixture fx = new ServerFixture("Vhorse");
			GameState gs = fx.NewPlayer("Cal");
			fx.Pay(gs, 0, 0, true);
			// The fourth argument is the age in months and the third marks the animal female. The
			// 24-month filly is refused as too young, the 48-month ones pass, and the stallion
			// (false) is refused as a mother.
			Animal filly = fx.NewAnimal(gs, 1, true, 24);
			Animal mare = fx.NewAnimal(gs, 1, true, 48);
			Animal stallion = fx.NewAnimal(gs, 1, false, 48);
			Assert.Equal("Mother: Animal is not old enough to breed", fx.Run1(gs, "BreedAnimals", null, "motherid=" + filly.Id, "fatherid=" + stallion.Id).Msg);
			Assert.Equal("Mother: This mother is not female", fx.Run1(gs, "BreedAnimals", null, "motherid=" + stallion.Id, "fatherid=" + mare.Id).Msg);

			// No stud fee is taken when the foal can't be made.
			GameState dan = fx.NewPlayer("Dan");
			Animal stud = fx.NewAnimal(dan, 3, false, 48);
			// Dan's stallion is put on the market as a stud, for a price of 500.
			fx.Run(dan, "MarketAnimal", null, "animalid=" + stud.Id, "price=500", "isstud=1", "issale=1");
			Animal mustang = fx.NewAnimal(gs, 3, true, 48);
			fx.Pay(gs, 1000, 0, true);
			((VhorseGameData)fx.data).Get<BreedType>(3).Stats.Clear();
			Assert.Equal("This breed doesn't have the correct set of stats", fx.Run1(gs, "BreedAnimals", null, "motherid=" + mustang.Id, "fatherid=" + stud.Id).Msg);
			// The balance is still the 1000 paid in, so the failed breeding took no stud fee.
			Assert.Equal(1000, fx.Money(gs));
		}

		/// <summary>
		/// The test's own setup: adds currency to the character as the server stores it, then logs in
		/// again.
		/// </summary>
		private static PlayerRun Give(ServerRun srv, PlayerRun p, long currencyTypeId, long quantity)
		{
			// srv.Give runs the callback on the stored user and character, then logs the player in
			// again. A bare GameState holding only the character is enough for CurrencyService to
			// add to that character.
			return srv.Give(p, (VhorseUser u, VhorseCharacter ch) =>
				new CurrencyService().AddCurrency(new GameState() { ch = ch }, currencyTypeId, quantity, 0, 0, 0, quantity, "test"));
		}

		private static Animal Stored(ServerRun srv, long id)
		{
			// The repository loads animals by string key, so the numeric id is converted.
			return srv.Repo.Find<Animal>().Load(id.ToString());
		}

		/// <summary>
		/// The box is ticked before the price so the market click is not refused. The id is
		/// returned so the call can wrap ClaimHorse.
		/// </summary>
		private static long Sell(PlayerRun p, long id, int price)
		{
			p.ShowHorse(id);
			p.Do("check AnimalShow forsaleBox true");
			p.Do("type AnimalShow mktprice " + price);
			p.Do("click AnimalShow MarketButton");
			return id;
		}

		/// <summary>
		/// Buys a foundation pair of the breed from the ranch profile, scrolling the breed list down
		/// to it; the stallion's and the mare's ids.
		/// </summary>
		private static long[] Pair(PlayerRun p, string breed = "Thoroughbred")
		{
			// The count before buying marks where the new pair starts. Skip(had) expects the two
			// new animals to be added at the end of fullAnimals.
			int had = p.GS.fullAnimals.Count;
			p.Do("click HUD RanchButton");
			string s = p.Do("click PlayerShow FoundationPairButton");
			// Multiline lets $ match at each line end of the screen text. The group captures the
			// breed button's name for the click below.
			Regex row = new Regex("button (BreedText\\d+): " + breed + "$", RegexOptions.Multiline);
			// The breed list is scrolled down at most three times until the breed's row appears.
			for (int i = 0; i < 3 && !row.IsMatch(s); i++)
			{
				s = p.Do("click BuyFoundies BreedBottomButton");
			}
			p.Do("click BuyFoundies " + row.Match(s).Groups[1].Value);
			Assert.Contains("ErrorText: Foundation Pair Created", p.Do("click BuyFoundies FoundationPairButton"));
			p.Do("click BuyFoundies CloseButton");
			p.Do("click PlayerShow CloseButton");
			Animal[] pair = p.GS.fullAnimals.Skip(had).Select(f => f.Data).ToArray();
			// Single checks that the pair has exactly one stallion and one mare. The stallion is
			// returned first and the mare second.
			return new long[] { pair.Single(x => !x.HasFlag(AnimalFlag.Female)).Id, pair.Single(x => x.HasFlag(AnimalFlag.Female)).Id };
		}

		/// <summary>
		/// Names the horse on its page; its id.
		/// </summary>
		private static long Name(PlayerRun p, long id, string name)
		{
			p.ShowHorse(id);
			p.Do("type AnimalShow AnimalNameInput " + name);
			// The header showing the new name confirms the save before the id is returned for
			// chaining.
			Assert.Contains("Header: " + name, p.Do("click AnimalShow SaveName"));
			return id;
		}

		private static void TakeTurns(PlayerRun p, int turns)
		{
			// The TakeTurn screen is opened once, its button is pressed once per turn, and it is
			// closed again so the HUD is usable.
			p.Do("click HUD TakeTurnButton");
			for (int i = 0; i < turns; i++)
			{
				p.Do("click TakeTurn TakeTurnButton");
			}
			p.Do("click TakeTurn CloseButton");
		}

		/// <summary>
		/// From the ranch profile: picks the first mare and stallion on the breeding screen and breeds.
		/// </summary>
		private static string Breed(PlayerRun p)
		{
			// MaresText0 and StallionsText0 pick the first entry in each list. Breed returns the
			// screens after the breed button for checking.
			p.Do("click PlayerShow BreedAnimalsButton");
			p.Do("click AnimalBreed MaresText0");
			p.Do("click AnimalBreed StallionsText0");
			return p.Do("click AnimalBreed BreedAnimalsButton");
		}
	}
}
