using System;
using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The account the server logged in becomes gs.user and is kept in the local store, so that the
	/// next start can log in with it again. A character held for another user is dropped; the
	/// LoadCharData answer brings this user's. A refusal shows the error screen with its message.
	/// </summary>
	public class LoginHandler : IResultHandler, ISetupDictionary
	{
		public virtual object GetKey()
		{
			return "Login";
		}

		protected virtual string GetErrorScreen()
		{
			return "Login";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || gs.fact == null || res == null)
			{
				return false;
			}
			ClientLoginService loginServ = gs.fact.GetInstance<ClientLoginService>();
			User user = res.Data as User;
			if (!res.Ok || user == null)
			{
				loginServ.OnLogin(gs, String.IsNullOrEmpty(res.Msg) ? "Login failed." : res.Msg, GetErrorScreen());
				return false;
			}
			if (gs.user == null || gs.user.Id != user.Id)
			{
				gs.ch = null;
			}
			gs.user = user;
			IUserService userServ = gs.fact.GetInstance<IUserService>();
			userServ.Save(gs.user, gs.repoFact);
			return true;
		}
	}
}
