using Domain;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// Each start reaches the Login screen; generic navigation; message box and messages.
	/// </summary>
	public class StartTests
	{
		[Theory]
		[InlineData("VhorseTestLoad")]
		[InlineData("VhorseLiveLoad")]
		[InlineData("VhorseMain")]
		[InlineData("GenrpgTestLoad")]
		[InlineData("GenrpgLiveLoad")]
		[InlineData("GenrpgMain")]
		[InlineData("CombinatTestLoad")]
		[InlineData("CombinatLiveLoad")]
		[InlineData("CombinatMain")]
		public void EachGameStartsAtItsLoginScreen(string start)
		{
			PlayerRun p = new PlayerRun(start);
			Assert.Contains("[Login]", p.Screens);
			Assert.Contains("checkbox OldEnoughCheckBox", p.Screens);
			Assert.DoesNotContain("[MainMenu]", p.Screens);
			Assert.DoesNotContain("[SignUp]", p.Screens);
			// The web form (Env Dev, or Vhorse in any Env) or the store badges of the other builds.
			bool form = start.EndsWith("Main") || start.StartsWith("Vhorse");
			Assert.Equal(form, p.Screens.Contains("input 1EmailInput"));
			Assert.Equal(form, p.Screens.Contains("button SignUpButton"));
			Assert.Equal(!form, p.Screens.Contains("button AppleDownloadButton"));
		}

		[Fact]
		public void ButtonsOpenAndCloseScreensByName()
		{
			PlayerRun p = new PlayerRun("VhorseTestLoad");
			Click(p, "click Login SignUpButton", "[SignUp]", "[Login]");
			Click(p, "click SignUp LoginButton", "[Login]", "[SignUp]");

			// Tab moves the keyboard focus from input to input.
			Assert.Contains("(prompt: Email:) (focused)", p.Do("key Tab"));
			Assert.Contains("(prompt: Password:) (focused)", p.Do("key Tab"));

			p = PlayerRun.PlayLocally();
			Click(p, "click MainMenu SecondaryMenuButton", "[SecondaryMenu]", null);
			Click(p, "click SecondaryMenu CreditsButton", "label Line0: Design And Programming", null);
			Click(p, "click Credits CloseButton", "[SecondaryMenu]", "[Credits]");
			Click(p, "click SecondaryMenu CloseButton", "[MainMenu]", "[SecondaryMenu]");

			// Pages go forward and back; each button shows only where there is a page to go to.
			Click(p, "click MainMenu NewGameButton", "button Cats: Pick", "PrevButton");
			Click(p, "click PickSkin NextButton", "button Owls: Pick", "button Cats");
			Assert.DoesNotContain("NextButton", p.Screens);
			Click(p, "click PickSkin PrevButton", "button Cats: Pick", null);
			p.Do("click PickSkin CloseButton");

			// The privacy button opens the terms page instead of a screen.
			p.Do("click MainMenu SecondaryMenuButton");
			Click(p, "click SecondaryMenu PrivacyPolicyButton", "(opened URL http://studio.example/tos.php)", "[PrivacyPolicy]");
		}

		[Fact]
		public void ClicksWaitWhileLoadingAndScreensNeedAUser()
		{
			PlayerRun p = new PlayerRun("CombinatMain");
			IScreenService ss = p.GS.fact.GetInstance<IScreenService>();

			ss.ShowScreen(p.GS, "Loading", true);
			Click(p, "click Login SignUpButton", null, "[SignUp]");
			ss.RemoveScreen(p.GS, "Loading", true);
			Click(p, "click Login SignUpButton", "[SignUp]", null);

			// With nobody signed in, a screen by name opens only where no user is needed.
			ss.ShowScreen(p.GS, "Social", true);
			Click(p, "click Social FriendsButton", null, "[Friends]");
		}

		[Fact]
		public void MessageBoxButtonsCallBackWithTheirData()
		{
			PlayerRun p = new PlayerRun("GenrpgMain");
			IScreenService ss = p.GS.fact.GetInstance<IScreenService>();
			object yes = null;
			object no = null;
			MessageBoxData box = new MessageBoxData();
			box.header = "Leave";
			box.text = "Leave the zone?";
			box.data = "zone 7";
			box.yesCallback = o => yes = o;
			box.noCallback = o => no = o;

			ss.ShowScreen(p.GS, "MessageBox", true, box);
			p.Do("show");
			Assert.Contains("label BoxText: Leave the zone?", p.Screens);
			Assert.True(UnityEngine.GameObject.Find("BoxTitle").transform.localPosition.y > UnityEngine.GameObject.Find("BoxText").transform.localPosition.y);
			Assert.Contains("button YesButton", p.Screens);
			Assert.DoesNotContain("button OkButton", p.Screens);
			p.Do("click MessageBox NoButton");
			Assert.Equal("zone 7", no);
			Assert.Null(yes);
			Assert.DoesNotContain("[MessageBox]", p.Screens);

			// A box with no text closes at once.
			box.text = string.Empty;
			ss.ShowScreen(p.GS, "MessageBox", true, box);
			Assert.DoesNotContain("[MessageBox]", p.Do("show"));

			// Game messages go to the chat log in Genrpg; the Message screen's Ok closes it.
			p.GS.Message("Invalid zone!");
			Assert.Contains("Invalid zone!", p.Do("show"));
			ss.ShowScreen(p.GS, "Message", true, "Servers restart at noon");
			Assert.Contains("label MessageText: Servers restart at noon", p.Do("show"));
			Click(p, "click Message CloseButton", null, "[Message]");
		}

		/// <summary>
		/// Runs the player line; the screens then show the one text and not the other.
		/// </summary>
		private static void Click(PlayerRun p, string line, string shown, string gone)
		{
			p.Do(line);
			if (shown != null)
			{
				Assert.Contains(shown, p.Screens);
			}
			if (gone != null)
			{
				Assert.DoesNotContain(gone, p.Screens);
			}
		}
	}
}
