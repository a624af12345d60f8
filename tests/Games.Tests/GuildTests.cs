/*
 * Tests Vhorse clubs in two ways. Player tests start a ServerRun, make users with
 * PlayerRun.NewUser and drive screens with "click" and "type" commands, checking the screen text
 * each command returns. Rule tests call server commands directly through ServerFixture.Run1 and
 * read the results, the GameState and IGuildDataService. The helpers build on each other:
 * CreateRiders uses Grant and then FillCreate, Admit uses Apply, and Apply uses ShowClub. Whenever
 * one user's action changes the store, the other player is resumed (logged in again) before its
 * screens are checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Domain;
using Domain.Guilds;
using Domain.Vhorse;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// Vhorse clubs through the player and the game server, two accounts each; then the
	/// club rules on the server side.
	/// </summary>
	public class GuildTests
	{
		/// <summary>
		/// Passed to every ServerRun, ServerFixture and NewUser call here, so all of them work on
		/// the same Vhorse game.
		/// </summary>
		private const string Prefix = "Vhorse";

		[Fact]
		public void SearchAndMyClubsOnEmptyThenFilledStore()
		{
			using (ServerRun srv = new ServerRun(Prefix))
			{
				PlayerRun b = PlayerRun.NewUser(srv, Prefix, "Bob");
				b.Do("click HUD GuildsButton");
				// On an empty store the search shows "Searching..." and the GuildList screen but
				// no club line; every club line reads like "Riders owned by Ann".
				string s = b.Do("click GuildSearch SearchGuildsButton");
				Assert.Contains("ErrorText: Searching...", s);
				Assert.Contains("[GuildList]", s);
				Assert.DoesNotContain("owned by", s);
				Assert.DoesNotContain("owned by", b.Do("click GuildSearch UserGuildsButton"));

				PlayerRun a = CreateRiders(srv);
				Assert.Contains("Riders owned by Ann", a.Do("click GuildSearch UserGuildsButton"));
				b = b.Resume();
				b.Do("click HUD GuildsButton");
				b.Do("type GuildSearch GuildNameInput Rid");
				// The partial name "Rid" finds Riders. "Walkers" finds nothing, and Bob, who is no
				// member, has no clubs of his own.
				Assert.Contains("Riders owned by Ann", b.Do("click GuildSearch SearchGuildsButton"));
				b.Do("type GuildSearch GuildNameInput Walkers");
				Assert.DoesNotContain("owned by", b.Do("click GuildSearch SearchGuildsButton"));
				Assert.DoesNotContain("owned by", b.Do("click GuildSearch UserGuildsButton"));
			}
		}

		[Fact]
		public void ShowClubToItsOwnerAndToAVisitor()
		{
			using (ServerRun srv = new ServerRun(Prefix))
			{
				PlayerRun a = CreateRiders(srv);
				// With a null name the club comes from Ann's "My Clubs". As owner she sees the
				// members, applications and bank, but no Apply button.
				string s = ShowClub(a, null);
				Assert.Contains("OwnerText: Ann", s);
				// The "\n" pins the end of the line, so the singular "1 Member" is checked as the
				// whole text; the Replace first drops any "\r".
				Assert.Contains("MembersText: 1 Member\n", s.Replace("\r", ""));
				Assert.Contains("ApplicationsText: 0 Applications", s);
				Assert.Contains("BankText: Bank: 0", s);
				Assert.DoesNotContain("ApplyButton", s);

				PlayerRun b = PlayerRun.NewUser(srv, Prefix, "Bob");
				// A visitor finds the club through search. He gets an Apply button and no bank
				// line.
				s = ShowClub(b, "Rid");
				Assert.Contains("NameText: Riders", s);
				Assert.Contains("button ApplyButton: Apply", s);
				Assert.DoesNotContain("BankText", s);
			}
		}

		[Fact]
		public void CreateIsForSubscribersWhoPayTheStartCost()
		{
			using (ServerRun srv = new ServerRun(Prefix))
			{
				PlayerRun a = PlayerRun.NewUser(srv, Prefix, "Ann");
				// The empty name gets its own message even though Ann has no subscription yet, so
				// the name is checked before the subscription.
				Assert.Contains("ErrorText: Only subscribers can create clubs.", FillCreate(a, "Riders"));
				Assert.Contains("ErrorText: You must select a name.", FillCreate(a, ""));

				ServerFixture fx = new ServerFixture(Prefix, srv.Repo);
				// The stored tokens are 40 after this grant, below the start cost of 50.
				a = Grant(fx, a, 40, 0);
				Assert.Contains("ErrorText: You need 50 Tokens", FillCreate(a, "Riders"));
				// The expected 10 tokens after creation show that this grant leaves 60 stored
				// tokens, not 100: 60 - 50 = 10.
				a = Grant(fx, a, 60, 0);
				string s = FillCreate(a, "Riders");
				Assert.Contains("[GuildShow]", s);
				Assert.Contains("NameText: Riders", s);
				Assert.Contains("TokenText: 10 Tokens", s);

				// Ann is reloaded from the store, which proves the server saved the lowered token
				// count.
				GameState ann = fx.Load(a.GS.user.Id);
				Assert.Equal(10, ann.user.Tokens);
				FullGuild club = fx.fact.GetInstance<IGuildDataService>().LoadFullGuild(ann, ClubId(fx, ann));
				// A new club gets five tiers, 1 "Guild Master" to 5 "Initiate", and its creator is
				// put at tier 1.
				Assert.Equal(new[] { "Guild Master", "Administrator", "Full Member", "Member", "Initiate" }, club.Tiers.OrderBy(t => t.Tier).Select(t => t.Name));
				Assert.Equal(1, club.Members.Single(m => m.UserId == ann.user.DatabaseId).Tier);
			}
		}

		[Fact]
		public void ApplyWithAMessageThenApplyAgainUpdatesIt()
		{
			using (ServerRun srv = new ServerRun(Prefix))
			{
				CreateRiders(srv);
				PlayerRun b = PlayerRun.NewUser(srv, Prefix, "Bob");
				ShowClub(b, "Rid");
				b.Do("type GuildShow ApplyInput Please let me ride");
				// The first apply creates the application.
				Assert.Contains("ErrorText: Applcation sent", b.Do("click GuildShow ApplyButton"));
				b.Do("type GuildShow ApplyInput Second try");
				// The second apply changes the same application's message. Single below shows that
				// no second application was added.
				Assert.Contains("ErrorText: Applcation updated", b.Do("click GuildShow ApplyButton"));

				ServerFixture fx = new ServerFixture(Prefix, srv.Repo);
				GameState bob = fx.Load(b.GS.user.Id);
				GuildApplication app = fx.fact.GetInstance<IGuildDataService>().GetGuildApplications(bob, ClubId(fx, bob)).Single();
				Assert.Equal(bob.user.DatabaseId, app.UserId);
				Assert.Equal("Second try", app.Message);
			}
		}

		[Fact]
		public void ReviewApplicationsDeclineThenAdmit()
		{
			using (ServerRun srv = new ServerRun(Prefix))
			{
				PlayerRun a = CreateRiders(srv);
				PlayerRun b = PlayerRun.NewUser(srv, Prefix, "Bob");
				long bobId = b.GS.user.DatabaseId;
				Apply(b, "Hello");
				a = a.Resume();
				// Ann resumes so that her screens load Bob's stored application.
				Assert.Contains("ApplicationsText: 1 Application\n", ShowClub(a, null).Replace("\r", ""));
				string s = a.Do("click GuildShow ApplicationsButton");
				Assert.Contains("#" + bobId + " Bob", s);
				Assert.Contains(": Hello", s);
				// A decline removes the application, so Bob can apply again below.
				Assert.Contains("ErrorText: Member Declined", a.Do("click GuildApplications DeclineMember" + bobId));

				b = b.Resume();
				Apply(b, "Please");
				a = a.Resume();
				ShowClub(a, null);
				a.Do("click GuildShow ApplicationsButton");
				Assert.Contains("ErrorText: Member Accepted", a.Do("click GuildApplications AcceptMember" + bobId));
				// An accept uses up the application, so a second accept finds none.
				Assert.Contains("ErrorText: This user didn't apply to this guild.", a.Do("click GuildApplications AcceptMember" + bobId));
				Assert.Contains("MembersText: 2 Members", ShowClub(a, null));
			}
		}

		[Fact]
		public void PromoteThenRemoveAMember()
		{
			using (ServerRun srv = new ServerRun(Prefix))
			{
				PlayerRun a = CreateRiders(srv);
				PlayerRun b = PlayerRun.NewUser(srv, Prefix, "Bob");
				long bobId = b.GS.user.DatabaseId;
				Admit(a, b);
				b = b.Resume();
				b.Do("click HUD GuildsButton");
				Assert.Contains("Riders owned by Ann", b.Do("click GuildSearch UserGuildsButton"));

				a = a.Resume();
				ShowClub(a, null);
				// A new member starts at rank 5 "Initiate". One promotion moves him to rank 4
				// "Member"; a lower number is a higher tier.
				Assert.Contains("#" + bobId + " Bob Rank 5 Initiate", a.Do("click GuildShow MembersButton"));
				Assert.Contains("ErrorText: Tier updated", a.Do("click GuildMembers PromoteMember" + bobId));
				ShowClub(a, null);
				Assert.Contains("#" + bobId + " Bob Rank 4 Member", a.Do("click GuildShow MembersButton"));
				Assert.Contains("ErrorText: Member Removed", a.Do("click GuildMembers RemoveMember" + bobId));
				Assert.Contains("MembersText: 1 Member\n", ShowClub(a, null).Replace("\r", ""));

				b = b.Resume();
				b.Do("click HUD GuildsButton");
				// Once removed, Bob no longer has the club among his own.
				Assert.DoesNotContain("owned by", b.Do("click GuildSearch UserGuildsButton"));
			}
		}

		[Fact]
		public void BankDepositAndWithdrawByTierRight()
		{
			using (ServerRun srv = new ServerRun(Prefix))
			{
				PlayerRun a = CreateRiders(srv);
				ShowClub(a, null);
				// Ann starts with 1000 money from CreateRiders. Depositing 300 gives bank 300 and
				// money 700; withdrawing 100 gives bank 200 and money 800.
				a.Do("type GuildShow BankInput 300");
				string s = a.Do("click GuildShow DepositButton");
				Assert.Contains("ErrorText: Money deposited", s);
				Assert.Contains("BankText: Bank: 300", s);
				Assert.Contains("MoneyText: 700 Money", s);
				a.Do("type GuildShow BankInput 100");
				s = a.Do("click GuildShow WithdrawButton");
				Assert.Contains("ErrorText: Money withdrawn", s);
				Assert.Contains("BankText: Bank: 200", s);
				Assert.Contains("MoneyText: 800 Money", s);
				a.Do("type GuildShow BankInput 900");
				// 900 is more than the bank's 200, so the withdrawal is refused.
				Assert.Contains("ErrorText: The guild bank doesn't have enough money.", a.Do("click GuildShow WithdrawButton"));

				PlayerRun b = PlayerRun.NewUser(srv, Prefix, "Bob");
				Admit(a, b);
				b = b.Resume();
				Assert.Contains("BankText: Bank: 200", ShowClub(b, null));
				b.Do("type GuildShow BankInput 50");
				// Bob, an Initiate, can see the bank, but his tier has no right to withdraw.
				Assert.Contains("ErrorText: You can't withdraw money.", b.Do("click GuildShow WithdrawButton"));
			}
		}

		[Fact]
		public void Rules_StartCostTakenNameTierRightsAndPromotion()
		{
			ServerFixture fx = new ServerFixture(Prefix);
			GameState ann = fx.NewPlayer("Ann");
			// Ann gets 1000 money, 40 tokens and a subscription. The create fails for lack of
			// tokens and leaves the 40 untouched.
			fx.Pay(ann, 1000, 40, true);
			Assert.False(fx.Run1(ann, "CreateGuild", new Guild() { Name = "Riders", OwnerId = ann.user.DatabaseId, GuildTypeId = 1 }).Ok);
			Assert.Equal(40, ann.user.Tokens);
			ann.user.Tokens = 100;
			// On success the result is named "ShowGuild", and the start cost of 50 is taken from
			// 100.
			Assert.Equal("ShowGuild", fx.Run1(ann, "CreateGuild", new Guild() { Name = "Riders", OwnerId = ann.user.DatabaseId, GuildTypeId = 1 }).Name);
			Assert.Equal(50, ann.user.Tokens);
			// Creating a second club with the same name fails and takes no tokens, so the cost is
			// only charged on success.
			Assert.Equal("Failed to create guild", fx.Run1(ann, "CreateGuild", new Guild() { Name = "Riders", OwnerId = ann.user.DatabaseId, GuildTypeId = 1 }).Msg);
			Assert.Equal(50, ann.user.Tokens);

			long id = ClubId(fx, ann);
			// The same vars serve both the deposit and the later withdrawal, so the bank holds 100
			// once the deposit is done.
			string[] vars = { "guildid=" + id, "amount=100" };
			fx.Run1(ann, "DepositGuildMoney", null, vars);
			GameState bob = fx.NewPlayer("Bob");
			// An application is always the sender's own, whatever user it names.
			GameState cal = fx.NewPlayer("Cal");
			// Cal sends an application that names Bob. It is stored under Cal's id.
			fx.Run1(cal, "ApplyToGuild", new GuildApplication() { GuildId = id, UserId = bob.user.DatabaseId });
			Assert.NotNull(fx.fact.GetInstance<IGuildDataService>().GetGuildApplication(ann, id, cal.user.DatabaseId));
			fx.Run1(bob, "ApplyToGuild", new GuildApplication() { GuildId = id, UserId = bob.user.DatabaseId });
			fx.Run1(ann, "AdmitGuildMember", null, "guildid=" + id, "userid=" + bob.user.DatabaseId);
			// Bob's withdrawal is refused, and the bank still holds 100.
			Assert.Equal("You aren't allowed to add money into this guild.", fx.Run1(bob, "WithdrawGuildMoney", null, vars).Msg);
			Assert.Equal(100, fx.fact.GetInstance<IGuildDataService>().LoadGuild(ann, id).Money);
			// Bob, at tier 5, cannot promote Ann, who is at tier 1.
			Assert.Equal("You can't promote or demote someone who's at your tier or higher.", fx.Run1(bob, "PromoteGuildMember", null, "guildid=" + id, "userid=" + ann.user.DatabaseId).Msg);

			// Four promotions raise Bob from tier 5 to tier 1.
			for (int tier = 4; tier >= 1; tier--)
			{
				Assert.Equal("Tier updated", fx.Run1(ann, "PromoteGuildMember", null, "guildid=" + id, "userid=" + bob.user.DatabaseId).Msg);
			}
			// A fifth promotion is refused because Bob's tier now equals Ann's.
			Assert.Equal("You can't promote or demote someone who's at your tier or higher.", fx.Run1(ann, "PromoteGuildMember", null, "guildid=" + id, "userid=" + bob.user.DatabaseId).Msg);
			Assert.Equal(1, fx.fact.GetInstance<IGuildDataService>().GetGuildMember(ann, id, bob.user.DatabaseId).Tier);
			// A member who is not the owner may leave.
			Assert.Equal("Member Removed", fx.Run1(bob, "RemoveGuildMember", null, "guildid=" + id, "userid=" + bob.user.DatabaseId).Msg);
			Assert.Null(fx.fact.GetInstance<IGuildDataService>().GetGuildMember(ann, id, bob.user.DatabaseId));
		}

		[Fact]
		public void Rules_ClubAnimalsNeedTheirOwnApplicationAndAreListedAndRemoved()
		{
			ServerFixture fx = new ServerFixture(Prefix);
			GameState ann = fx.NewPlayer("Ann");
			fx.Pay(ann, 0, 50, true);
			// Paying exactly 50 tokens covers the start cost. The command's Data is a FullGuild,
			// and its Data holds the Guild with the new id.
			long id = ((FullGuild)fx.Run1(ann, "CreateGuild", new Guild() { Name = "Stable", OwnerId = ann.user.DatabaseId, GuildTypeId = 2 }).Data).Data.Id;
			Animal horse = fx.NewAnimal(ann, 1, true, 48);
			string[] vars = { "guildid=" + id, "animalid=" + horse.Id };
			// A horse with no application cannot be admitted.
			Assert.Equal("This animal didn't apply to this guild.", fx.Run1(ann, "AdmitGuildAnimal", null, vars).Msg);

			// The club-animal record is saved directly through the Vhorse data service, with no
			// admit command. The listing, the club's screen and the removal are then checked
			// against it.
			Services.Vhorse.VhorseGuildDataService ds = (Services.Vhorse.VhorseGuildDataService)fx.fact.GetInstance<IGuildDataService>();
			VhorseGuildAnimal member = ds.NewAnimal();
			member.GuildId = id;
			member.AnimalId = horse.Id;
			ds.SaveGuildAnimal(ann, member);
			Assert.Equal(id, ((IList<Guild>)fx.Run1(ann, "GetAnimalGuilds", null, "animalid=" + horse.Id).Data).Single().Id);
			Assert.Single(((VhorseFullGuild)fx.Run1(ann, "ShowGuild", null, "guildid=" + id).Data).Animals);
			Assert.Equal("Animal removed", fx.Run1(ann, "RemoveGuildAnimal", null, vars).Msg);
			Assert.Empty((IList<Guild>)fx.Run1(ann, "GetAnimalGuilds", null, "animalid=" + horse.Id).Data);
		}

		/// <summary>
		/// Ann, a subscriber with the start cost and some play money given in this setup, creates the
		/// club "Riders" on its create screen; the player stays on the club's screen.
		/// </summary>
		private static PlayerRun CreateRiders(ServerRun srv)
		{
			PlayerRun a = PlayerRun.NewUser(srv, Prefix, "Ann");
			// The grant is exactly the 50-token start cost plus 1000 money, which the bank test
			// spends.
			a = Grant(new ServerFixture(Prefix, srv.Repo), a, 50, 1000);
			Assert.Contains("NameText: Riders", FillCreate(a, "Riders"));
			return a;
		}

		/// <summary>
		/// b applies through the club's screen and a admits b through the applications screen.
		/// </summary>
		private static void Admit(PlayerRun a, PlayerRun b)
		{
			// b resumes so that its screens reflect any earlier changes, such as Ann's new club.
			b = b.Resume();
			long bId = b.GS.user.DatabaseId;
			Apply(b, "Hi");
			a = a.Resume();
			ShowClub(a, null);
			a.Do("click GuildShow ApplicationsButton");
			// The accept button's name ends with the applicant's DatabaseId.
			Assert.Contains("Member Accepted", a.Do("click GuildApplications AcceptMember" + bId));
		}

		private static void Apply(PlayerRun p, string message)
		{
			ShowClub(p, "Riders");
			p.Do("type GuildShow ApplyInput " + message);
			Assert.Contains("ErrorText: Applcation", p.Do("click GuildShow ApplyButton"));
		}

		/// <summary>
		/// Opens the first club of a search by name, or of "My Clubs" when name is null.
		/// </summary>
		private static string ShowClub(PlayerRun p, string name)
		{
			p.Do("click HUD GuildsButton");
			string s;
			if (name == null)
			{
				s = p.Do("click GuildSearch UserGuildsButton");
			}
			else
			{
				p.Do("type GuildSearch GuildNameInput " + name);
				s = p.Do("click GuildSearch SearchGuildsButton");
			}
			// Club buttons are named GuildDetails followed by digits. The first match is opened,
			// and on failure the assert prints the screen.
			Match m = Regex.Match(s, @"button (GuildDetails\d+): View");
			Assert.True(m.Success, s);
			return p.Do("click GuildList " + m.Groups[1].Value);
		}

		private static string FillCreate(PlayerRun p, string name)
		{
			p.Do("click HUD GuildsButton");
			p.Do("click GuildSearch CreateButton");
			p.Do("click GuildCreate TypeText1");
			// An empty name leaves the input untouched, so the create runs with no name.
			if (name.Length > 0)
			{
				p.Do("type GuildCreate GuildNameInput " + name);
			}
			return p.Do("click GuildCreate CreateButton");
		}

		/// <summary>
		/// This test's own setup: a subscription, tokens and play money for the player's user on the
		/// server; the player then starts again to log in with them.
		/// </summary>
		private static PlayerRun Grant(ServerFixture fx, PlayerRun p, int tokens, long money)
		{
			// Sets the user's stored money, tokens and subscription on the server. Resume then
			// logs the player in again so it loads them.
			fx.PayStored(p.GS.user.Id, money, tokens, true);
			return p.Resume();
		}

		private static long ClubId(ServerFixture fx, GameState gs)
		{
			// The search is always for "Riders", and Single requires exactly one match, so this
			// only finds that club.
			return ((IList<Guild>)fx.Run1(gs, "SearchGuilds", null, "guildname=Riders").Data).Single().Id;
		}
	}
}
