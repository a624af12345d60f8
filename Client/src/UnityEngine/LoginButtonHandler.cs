/*
 * Runs the "Login" screen and its submit button. ShowData shows any status text passed in, and
 * reloads local data when the user is the local placeholder id. When nobody is logged in, it fills
 * the email field from the last saved online user, but only if that account's network is
 * "Username". A click checks the age box, validates the email and then the password, and ignores
 * repeats within three seconds. It then hands the credentials to ClientLoginService.LoginToServer.
 */
using System;
using Common;
using Domain;
using Services;
namespace UnityEngine {
	public class LoginButtonHandler : ScreenHandler {
        /// <summary>
        /// Set twenty seconds in the past so the first click is never taken as a repeat.
        /// </summary>
        public DateTime LastClickTime = DateTime.UtcNow.AddSeconds(-20.0);
        public LoginButtonHandler()
        {
        }
		public override string GetScreenName()
		{
			return "Login";
		}
		public override void ShowData(object obj = null)
		{
	        // Both services below come from gs.fact, so nothing is filled in without it.
	        if (gs.fact == null) {
	            return;
	        }
			string email = string.Empty;
			string statusStr = string.Empty;
			LocalRepositoryService repo = gs.fact.GetInstance<LocalRepositoryService>();
	        IUserService userService = gs.fact.GetInstance<IUserService>();
	        if (obj != null) {
                statusStr = obj.ToString();
				SetText("StatusText", statusStr);
                // If a status message arrives while the placeholder local user is signed in, local
                // data is also reloaded through LoadLocalData with false.
                if (gs.user != null && gs.user.Id == "LocalUserId") {
                    ClientLoginService loginService = gs.fact.GetInstance<ClientLoginService>();
                    loginService.LoadLocalData(gs, false);
                }
	        } else {
				SetText("StatusText", string.Empty);
	        }
		    // for client to start with prev login
	        if (gs.user == null && gs.repoFact != null && gs.fact != null) {
	            // The last online user id is read from the local repository and that user is
	            // loaded through gs.repoFact.
	            string prevUserId = repo.Load(gs, "OnlineUserId");
	            User user1 = userService.Load(prevUserId, gs.repoFact);
	            if (user1 != null) {
	                if (user1.NetworkName == "Username") {
	                    email = user1.NetworkId;
	                }
                }
	        }
		    string emailCtrl = "1EmailInput";
			if(!string.IsNullOrEmpty(email)) {
				SetText(emailCtrl, email);
			}
		}
		protected override void InnerOnClick(string nm)
		{
	        IScreenService screenService = gs.fact.GetInstance<IScreenService>();
            if (!screenService.IsChecked(gs, "Login", "OldEnoughCheck"))
            {
	            screenService.SetText(gs, "Login", "StatusText", "You must be at least 13 years old to play this game.");
	            return;
            }
            string email = GetText("1EmailInput");
			string password = GetText("2PasswordInput");
            IUserService userService = gs.fact.GetInstance<IUserService>();
			string err = string.Empty;
			// The email is validated first and the password only if the email passed, so at most
			// one error is shown.
			if(string.IsNullOrEmpty(err)) {
				err = userService.EmailError(gs, email, "Username");
			}
			if(string.IsNullOrEmpty(err)) {
				err = userService.PasswordError(gs, password);
			}
			if(!string.IsNullOrEmpty(err)) {
				SetText("StatusText", err);
				return;
			}
            // A click within three seconds of the last accepted click is refused. The timestamp is
            // updated only after validation passes, so rejected input does not start the
            // cool-down.
            if (LastClickTime > DateTime.UtcNow.AddSeconds(-3.0)) {
                SetText("StatusText", "Still sending data");
                return; 
            }
            LastClickTime = DateTime.UtcNow;
			SetText("StatusText", "Sending login data");
            ClientLoginService loginService = gs.fact.GetInstance<ClientLoginService>();
            // The email goes in twice, with "Username" as the network name and an empty last
            // argument.
            loginService.LoginToServer(gs, email, "Username", password, email, string.Empty);
		}
	}
}
