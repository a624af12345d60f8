using Domain;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// Issue 3: each start reaches the Login screen; generic navigation; message box and messages.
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
			p.Do("click Login SignUpButton");
			Assert.Contains("[SignUp]", p.Screens);
			Assert.DoesNotContain("[Login]", p.Screens);
			p.Do("click SignUp LoginButton");
			Assert.Contains("[Login]", p.Screens);
			Assert.DoesNotContain("[SignUp]", p.Screens);

			// Tab moves the keyboard focus from input to input.
			Assert.Contains("(prompt: Email:) (focused)", p.Do("key Tab"));
			Assert.Contains("(prompt: Password:) (focused)", p.Do("key Tab"));

			p = new PlayerRun("CombinatMain");
			p.Do("check Login OldEnoughCheckBox true");
			p.Do("click Login LocalPlayButtonLogin");
			Assert.Contains("[MainMenu]", p.Screens);
			p.Do("click MainMenu SecondaryMenuButton");
			Assert.Contains("[SecondaryMenu]", p.Screens);
			p.Do("click SecondaryMenu CreditsButton");
			Assert.Contains("[Credits]", p.Screens);
			p.Do("click Credits CloseButton");
			Assert.DoesNotContain("[Credits]", p.Screens);
			Assert.Contains("[SecondaryMenu]", p.Screens);
			p.Do("click SecondaryMenu CloseButton");
			Assert.DoesNotContain("[SecondaryMenu]", p.Screens);
			Assert.Contains("[MainMenu]", p.Screens);

			// Pages go forward and back; each button shows only where there is a page to go to.
			p.Do("click MainMenu NewGameButton");
			Assert.Contains("button Cats: Pick", p.Screens);
			Assert.DoesNotContain("PrevButton", p.Screens);
			p.Do("click PickSkin NextButton");
			Assert.Contains("button Owls: Pick", p.Screens);
			Assert.DoesNotContain("button Cats", p.Screens);
			Assert.DoesNotContain("NextButton", p.Screens);
			p.Do("click PickSkin PrevButton");
			Assert.Contains("button Cats: Pick", p.Screens);
			p.Do("click PickSkin CloseButton");

			// The privacy button opens the terms page instead of a screen.
			p.Do("click MainMenu SecondaryMenuButton");
			Assert.Contains("(opened URL http://studio.example/tos.php)", p.Do("click SecondaryMenu PrivacyPolicyButton"));
			Assert.DoesNotContain("[PrivacyPolicy]", p.Screens);
		}

		[Fact]
		public void ClicksWaitWhileLoadingAndScreensNeedAUser()
		{
			PlayerRun p = new PlayerRun("CombinatMain");
			IScreenService ss = p.GS.fact.GetInstance<IScreenService>();

			ss.ShowScreen(p.GS, "Loading", true);
			p.Do("click Login SignUpButton");
			Assert.DoesNotContain("[SignUp]", p.Screens);
			ss.RemoveScreen(p.GS, "Loading", true);
			p.Do("click Login SignUpButton");
			Assert.Contains("[SignUp]", p.Screens);

			// With nobody signed in, a screen by name opens only where no user is needed.
			ss.ShowScreen(p.GS, "Social", true);
			p.Do("click Social FriendsButton");
			Assert.DoesNotContain("[Friends]", p.Screens);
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
			p.Do("click Message CloseButton");
			Assert.DoesNotContain("[Message]", p.Screens);
		}
	}
}
