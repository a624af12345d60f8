using System;
using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The game data becomes gs.data (kept in the local store too when the setting
	/// SaveGameDataOnDownload is "true"). The local player then leaves the Loading screen; an online
	/// player still logging in starts the session once the character is here as well. A failure
	/// goes through OnLogin's error mode: the local player gets the menu, an online one the Login
	/// screen.
	/// </summary>
	public class LoadGameDataHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "LoadGameData";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || gs.fact == null || res == null)
			{
				return false;
			}
			ClientLoginService loginServ = gs.fact.GetInstance<ClientLoginService>();
			bool local = gs.user != null && gs.user.Id == ClientCommandService.LocalUserId;
			GameData data = res.Data as GameData;
			if (!res.Ok || data == null)
			{
				if (gs.user != null)
				{
					loginServ.OnLogin(gs, String.IsNullOrEmpty(res.Msg) ? "The game data could not be loaded." : res.Msg, "Login");
				}
				return false;
			}

			IGameDataService gameDataServ = gs.fact.GetInstance<IGameDataService>();
			if (data != gs.data)
			{
				gameDataServ.SetupAfterLoad(data, gs.fact, gs.settings, gs.repoFact, false);
				gs.data = data;
			}
			if (gs.settings != null && gs.settings.Find("SaveGameDataOnDownload") == "true")
			{
				gameDataServ.SaveGameData(gs.data, gs.repoFact, gs.settings);
			}

			if (local)
			{
				loginServ.OnLocalDownloadData(gs);
			}
			else if (gs.user != null && gs.ch != null && !loginServ.AreLoggedIn(gs))
			{
				loginServ.OnLogin(gs);
			}
			return true;
		}
	}
}
