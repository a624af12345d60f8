using System.Collections.Generic;
using Domain;
using Domain.Combinat;
using Services.Combinat;

namespace Services
{
	/// <summary>
	/// Starts the game a New Game button asks for, with the skin picked before (matchData, a skin
	/// id; the first skin when none was picked): HotseatButton two players on this device (the second
	/// then picks a skin), 1ComputerButton to 3ComputerButton the player against that many computer
	/// teams, AsyncButton a game online against a player the server finds.
	/// </summary>
	public class NewGameService : IService
	{
		public void OnClickNewGame(GameState gs, string buttonName, string matchData)
		{
			if (gs == null || gs.fact == null || gs.user == null || buttonName == null)
			{
				return;
			}
			CombinatService service = gs.fact.GetInstance<IGameService>() as CombinatService;
			if (service == null)
			{
				return;
			}
			IList<Skin> skins = service.GetSkinList(gs, gs.game, gs.ch);
			int skinId = 0;
			if (!int.TryParse(matchData, out skinId) || gs.data == null || gs.data.Get<Skin>(skinId) == null)
			{
				skinId = skins.Count > 0 ? skins[0].Id : 0;
			}

			if (buttonName == "AsyncButton")
			{
				gs.fact.GetInstance<MatchmakingService>().ClientFindRandomMatch(gs, skinId.ToString());
				return;
			}

			GameRequestType gameType;
			int others;
			if (buttonName == "HotseatButton")
			{
				gameType = GameRequestType.Local;
				others = 1;
			}
			else if (buttonName.EndsWith("ComputerButton") && int.TryParse(buttonName.Substring(0, 1), out others) && others >= 1 && others <= 3)
			{
				gameType = GameRequestType.Ai;
			}
			else
			{
				return;
			}

			List<int> usedSkins = new List<int>() { skinId };
			List<CombinatTeam> teams = new List<CombinatTeam>();
			teams.Add(new CombinatTeam() { Id = 0, UserId = gs.user.Id, Name = gs.user.Name, SkinId = skinId });
			for (int i = 1; i <= others; i++)
			{
				CombinatTeam team = new CombinatTeam() { Id = i, SkinId = PickOtherSkin(skins, usedSkins) };
				if (gameType == GameRequestType.Local)
				{
					team.UserId = gs.user.Id;
					team.Name = "Player " + (i + 1);
				}
				else
				{
					team.AIPlayer = true;
					team.UserId = string.Empty;
					team.Name = "Computer " + i;
				}
				usedSkins.Add(team.SkinId);
				teams.Add(team);
			}

			CombinatGame game = service.CreateGame(gs, gameType, teams);
			service.ClearGameImages(gs);
			gs.game = game;
			service.SaveGame(gs, game, true);
			IScreenService screenService = gs.fact.GetInstance<IScreenService>();
			screenService.RemoveAllScreens(gs);
			service.ShowGame(gs, game);
			if (gameType == GameRequestType.Local)
			{
				screenService.ShowScreen(gs, "PickSkin", false, new string[] { "1", string.Empty });
			}
		}

		/// <summary>
		/// The first skin no other team has; the first skin when all are taken.
		/// </summary>
		private int PickOtherSkin(IList<Skin> skins, List<int> usedSkins)
		{
			foreach (Skin skin in skins)
			{
				if (!usedSkins.Contains(skin.Id))
				{
					return skin.Id;
				}
			}
			return skins.Count > 0 ? skins[0].Id : 0;
		}
	}
}
