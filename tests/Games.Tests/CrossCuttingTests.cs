/*
 * Player-level tests across the games, run through PlayerRun screens and, where a login is needed,
 * a ServerRun. Each test drives clicks and typing with Do and reads the returned screen text, then
 * checks currency quantities and tutorial state through services taken from the player's object
 * factory. The first group covers the shop, store, achievements, tutorial, ad and labels as a
 * player sees them; the second changes game data or inputs to pin down single rules. Local play
 * keeps its data in a folder that a new PlayerRun can reopen, which the shop test uses to check
 * that a purchase is kept.
 */
using Domain;
using Services;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// What runs across the games, through the player: the Combinat shop and the real-money store,
	/// the achievements list, the Vhorse getting-started tutorial and its quest texts, the ad before
	/// a new game and the translated labels; then the rules they rest on.
	/// </summary>
	public class CrossCuttingTests
	{
		/// <summary>
		/// Nothing in Combinat hands out coins; the test gives them.
		/// </summary>
		private static void GiveMoney(PlayerRun p, long amount)
		{
			// Adds the amount to the primary currency through the same currency service the game
			// uses; the trailing arguments are passed as the test needs them.
			p.GS.fact.GetInstance<CurrencyService>().AddCurrency(p.GS, CurrencyTypeId.Primary, amount, 0, 0, 0, amount, "Test");
		}

		private static long Quantity(PlayerRun p, int currencyTypeId)
		{
			return p.GS.fact.GetInstance<CurrencyService>().GetQuantity(p.GS, currencyTypeId);
		}

		[Fact]
		public void ShopSellsForCoinsAndKeepsThePurchase()
		{
			PlayerRun p = PlayerRun.PlayLocally();
			// 260 coins covers both items: 200 for the big boost and 50 for the plain one.
			GiveMoney(p, 260);
			string s = p.Do("click MainMenu ShopButton");
			Assert.Contains("label Label2: Big Experience Boost: 500 experience, once per player.", s);

			// The item sold once per player is hidden once bought.
			s = p.Do("click Shop ShopButton2");
			// 260 - 200 = 60 left after the once-per-player item.
			Assert.Contains("label MoneyText: 60  D", s);
			Assert.DoesNotContain("ShopButton2", s);
			s = p.Do("click Shop ShopButton1");
			// 60 - 50 = 10 left; experience is 500 + 100 = 600.
			Assert.Contains("label MoneyText: 10  D", s);
			Assert.Equal(600, Quantity(p, CurrencyService.ExpId));

			// A second run opens the same data folder, so the coins and experience come from what
			// was stored.
			PlayerRun again = new PlayerRun("CombinatMain", p.DataFolder);
			Assert.Contains("label MoneyText: 10  D", again.Screens);
			Assert.Equal(600, Quantity(again, CurrencyService.ExpId));
		}

		[Fact]
		public void LoggedInTheServerSellsTooAndGivesTheGoods()
		{
			using (ServerRun srv = new ServerRun("Combinat"))
			{
				PlayerRun p = PlayerRun.NewUser(srv, "Combinat", "Shopper");
				ICharacterService chars = p.GS.fact.GetInstance<ICharacterService>();
				// The server keeps its own copy of the character, so the coins are added there and
				// saved as well as given locally; both sides start at 50.
				GameState server = new GameState() { ch = chars.Load(p.GS.ch.Id, srv.Repo) };
				CurrencyService money = new CurrencyService();
				money.AddCurrency(server, CurrencyTypeId.Primary, 50, 0, 0, 0, 50, "Test");
				chars.Save(server.ch, srv.Repo);
				GiveMoney(p, 50);

				p.Do("click MainMenu ShopButton");
				// The purchase goes through the server: after it, both the player's view and the
				// character reloaded from the server's store show 0 coins and 100 experience.
				Assert.Contains("(shown: You bought Experience Boost)", p.Do("click Shop ShopButton1"));
				Assert.Equal(0, Quantity(p, CurrencyTypeId.Primary));
				Assert.Equal(100, Quantity(p, CurrencyService.ExpId));
				server.ch = chars.Load(p.GS.ch.Id, srv.Repo);
				Assert.Equal(0, money.GetQuantity(server, CurrencyTypeId.Primary));
				Assert.Equal(100, money.GetQuantity(server, CurrencyService.ExpId));
			}
		}

		[Fact]
		public void AchievementsListShowsProgressByPage()
		{
			PlayerRun p = PlayerRun.PlayLocally();
			// 50 coins buys one Experience Boost, 100 experience, which fills the first
			// achievement's score of 100.
			GiveMoney(p, 50);
			p.Do("click MainMenu ShopButton");
			p.Do("click Shop ShopButton1");
			p.Do("click Shop CloseButton");
			p.Do("click MainMenu SocialButton");
			string s = p.Do("click Social AchievementsButton");
			// Reaching the score shows it in full, but nothing in the game posts the achievement.
			Assert.Contains("label Completed1:  (100/100)", s);
			Assert.Contains("label Info1: First Steps", s);
			// The first page ends at the sixth entry; Tycoon is the seventh and only shows after
			// NextButton.
			Assert.Contains("label Completed6:  (0/1000)", s);
			Assert.DoesNotContain("Completed!", s);
			Assert.DoesNotContain("Tycoon", s);
			s = p.Do("click Achievements NextButton");
			Assert.Contains("label Info7: Tycoon", s);
			Assert.DoesNotContain("First Steps", s);
		}

		[Fact]
		public void NewVhorseUserIsLedThroughGettingStarted()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun p = PlayerRun.NewUser(srv, "Vhorse", "Tutor");
				string s = p.Screens;
				// A new user on the server starts on step 1, with the tutorial image at the New
				// Game button's place.
				string step1 = "gettingstarted Step 1: Welcome to your ranch! Click Go Riding to get your first horse.";
				Assert.Contains("label QuestText: " + step1, s);
				Assert.Contains("label StepText: Get your first horse", s);
				Assert.Contains("tutorial image at 512,672", s);

				// Go Riding with no horse claims one and moves the tutorial on, once.
				s = p.Do("click MainMenu NewGameButton");
				Assert.Contains("label QuestText: gettingstarted Step 2: Your horse is hungry.", s);
				Assert.Contains("label StepText: Feed your horse", s);
				// Step 2 moves the tutorial image to 882,652.
				Assert.Contains("tutorial image at 882,652", s);
				Assert.DoesNotContain("512,672", s);
				// With a horse it goes riding; the tutorial stays where it is.
				s = p.Do("click MainMenu NewGameButton");
				Assert.Contains("label ZoneNameText:", s);
				Assert.Contains("label QuestText: gettingstarted Step 2", s);

				// Taking a turn ends the second step: the tutorial text clears and 10 experience
				// is given.
				p.Do("click HUD TakeTurnButton");
				s = p.Do("click TakeTurn TakeTurnButton");
				Assert.Contains("label QuestText: No Current Tasks", s);
				Assert.Contains("label ExpText: XP: 10/100", s);
				Assert.DoesNotContain("tutorial image", s);
				Assert.DoesNotContain("[Tutorial]", s);
				// Logged in again, the server kept the finished steps and their experience.
				s = p.Resume().Screens;
				Assert.Contains("label ExpText: XP: 10/100", s);
				Assert.DoesNotContain("gettingstarted Step", s);
			}
		}

		[Fact]
		public void TheAdBeforeANewGameShowsNothing()
		{
			PlayerRun p = PlayerRun.PlayLocally();
			string s = p.Do("click MainMenu NewGameButton");
			// Only screen header lines start with "[", so this lists the screens in order; no ad
			// screen comes between the main menu and the game.
			Assert.Equal(new[] { "[HUD]", "[PickSkin]", "[Tutorial]", "[MainMenu]" }, System.Array.FindAll(s.Split('\n'), l => l.StartsWith("[")));
		}

		[Fact]
		public void LabelsShowTheTextsOfTheGameData()
		{
			// A new run without a login starts on the login screen, whose labels already come from
			// the game texts.
			PlayerRun p = new PlayerRun("CombinatMain");
			Assert.Contains("label OrText: OR", p.Screens);
			// Local play is taken only after the age box is checked.
			p.Do("check Login OldEnoughCheckBox true");
			string s = p.Do("click Login LocalPlayButtonLogin");
			Assert.Contains("label Header: Main Menu", s);
			Assert.Contains("button ShopButton: The Shop", s);
			Assert.Contains("button SecondaryMenuButton: Options & Help", s);
			Assert.Contains("label PlayerNameText: Name: Local User", s);
			Assert.Contains("label MessageText: Welcome! Open the menu to start playing.", s);
			Assert.DoesNotContain("TutorialOkButton", s);
		}

		// The rules.

		[Fact]
		public void AClickTheTutorialStepDoesNotWaitForIsRefusedAndTheStepAdvancesOnce()
		{
			PlayerRun p = PlayerRun.PlayLocally();
			Tutorial tut = p.GS.data.GetTutorial("gettingstarted");
			// The game data's tutorial is changed for this run: step 1 now waits for ShopButton
			// and leads to a new step 2 that waits for CloseButton.
			tut.Steps[0].NextId = 2;
			tut.Steps[0].Actions.Add(new TutorialStepAction() { ActionType = TutorialStepActionTypes.Button, Name = "ShopButton" });
			tut.Steps.Add(new TutorialStep() { Id = 2, Message = "Close the shop." });
			tut.Steps[1].Actions.Add(new TutorialStepAction() { ActionType = TutorialStepActionTypes.Button, Name = "CloseButton" });
			ITutorialService ts = p.GS.fact.GetInstance<ITutorialService>();

			// Social is not what step 1 waits for, so the click is refused and the step stays at
			// 1.
			Assert.DoesNotContain("[Social]", p.Do("click MainMenu SocialButton"));
			Assert.Equal(1, ts.GetCurrentTutorial(p.GS).CurrentTutorialStepId);
			Assert.Contains("[Shop]", p.Do("click MainMenu ShopButton"));
			Assert.Equal(2, ts.GetCurrentTutorial(p.GS).CurrentTutorialStepId);
			// A click inside the shop that step 2 does not wait for keeps the shop open and the
			// step at 2.
			Assert.Contains("[Shop]", p.Do("click Shop ShopButton1"));
			Assert.Equal(2, ts.GetCurrentTutorial(p.GS).CurrentTutorialStepId);
			Assert.DoesNotContain("[Shop]", p.Do("click Shop CloseButton"));
			// CloseButton ends the last step, so there is no current tutorial and other clicks
			// work again.
			Assert.Null(ts.GetCurrentTutorial(p.GS));
			Assert.Contains("[Social]", p.Do("click MainMenu SocialButton"));
		}

		[Fact]
		public void APurchaseWithTooLittleMoneyFails()
		{
			PlayerRun p = PlayerRun.PlayLocally();
			// 49 is one short of the 50 the Experience Boost costs.
			GiveMoney(p, 49);
			p.Do("click MainMenu ShopButton");
			string s = p.Do("click Shop ShopButton1");
			Assert.Contains("(shown: You don't have enough Money)", s);
			Assert.Equal(49, Quantity(p, CurrencyTypeId.Primary));
			Assert.Equal(0, Quantity(p, CurrencyService.ExpId));
		}

		[Fact]
		public void ARealMoneyProductStaysUnpaid()
		{
			PlayerRun p = PlayerRun.PlayLocally();
			string s = p.Do("click MainMenu MonetizationButton");
			Assert.Contains("button Button1: Buy $0.99", s);
			// The store only shows a waiting message; no tokens, coins or bought items are
			// recorded.
			Assert.Contains("(shown: Just a moment...)", p.Do("click Monetization Button1"));
			Assert.Equal(0, p.GS.user.Tokens);
			Assert.Equal(0, Quantity(p, CurrencyTypeId.Primary));
			Assert.Empty(p.GS.user.MonetizationItemsBought);
		}

		[Fact]
		public void ATranslationFallsBackToTheOriginalText()
		{
			PlayerRun p = PlayerRun.PlayLocally();
			ILocalizationService loc = p.GS.fact.GetInstance<ILocalizationService>();
			Assert.Equal("The Shop", loc.SimpleTranslate(p.GS, "shoptitle"));
			// A text with no translation comes back unchanged.
			Assert.Equal("No such key", loc.SimpleTranslate(p.GS, "No such key"));
			// Each argument is translated before it replaces @1 and @2; "Unknown" has no
			// translation and stays as it is.
			Assert.Equal("Play Hotseat or Unknown", loc.FullTranslate(p.GS, "@1 or @2", "PlayHotseat", "Unknown"));
		}
	}
}
