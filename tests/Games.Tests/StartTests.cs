using Xunit;

namespace Games.Tests
{
	public class StartTests
	{
		[Theory]
		[InlineData("VhorseTestLoad")]
		[InlineData("GenrpgLiveLoad")]
		[InlineData("CombinatMain")]
		public void EachGameStartsAtItsLoginScreen(string start)
		{
			PlayerRun p = new PlayerRun(start);
			Assert.Contains("[Login]", p.Screens);
			Assert.Contains("checkbox OldEnoughCheckBox", p.Screens);
			Assert.DoesNotContain("[MainMenu]", p.Screens);
		}
	}
}
