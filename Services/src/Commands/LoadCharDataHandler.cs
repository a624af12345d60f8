using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The character the server loaded (the current one, or the one asked for by "charid") becomes
	/// gs.ch and the user's current character. While logging in, the session starts as soon as the
	/// user, the character and the game data are all here.
	/// </summary>
	public class LoadCharDataHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "LoadCharData";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || gs.fact == null || res == null || !res.Ok || gs.user == null)
			{
				return false;
			}
			Character ch = res.Data as Character;
			if (ch == null)
			{
				return false;
			}
			gs.ch = ch;
			if (gs.user.Chars == null)
			{
				gs.user.Chars = new CharacterList();
			}
			gs.user.Chars.CurrId = ch.Id;

			ClientLoginService loginServ = gs.fact.GetInstance<ClientLoginService>();
			if (gs.user.Id != ClientCommandService.LocalUserId && !loginServ.AreLoggedIn(gs))
			{
				// The login runs once, when the game data is in too (else LoadGameDataHandler runs it).
				if (gs.data != null)
				{
					loginServ.OnLogin(gs);
				}
			}
			else
			{
				gs.Dispatch("hud");
			}
			return true;
		}
	}
}
