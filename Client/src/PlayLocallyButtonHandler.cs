/*
 * Starts local play from a login screen, but only once the age box is ticked. The screen is found
 * from the button's own name, the local login type is saved, and the login service then takes
 * over.
 */
using System;
using UnityEngine;
using Domain;
using Services;

public class PlayLocallyButtonHandler : BaseBehaviour
{
	public PlayLocallyButtonHandler ()
	{
	}

	protected override void InnerOnClick(string nm)
	{
		if (gs.fact == null)
			return;
		IScreenService sService = gs.fact.GetInstance<IScreenService>();
		string screenName = string.Empty;

		if (string.IsNullOrEmpty(nm))
			return;
		// The screen name is the button name without "LocalPlayButton": "LoginLocalPlayButton"
		// gives "Login".
		screenName = nm.Replace("LocalPlayButton", string.Empty);
		// age
		if (!sService.IsChecked(gs, screenName, "OldEnoughCheck"))
		{
			sService.SetText(gs, screenName, "StatusText", 
				"You must be at least 13 years old to play this game.");
			return;
		}
		LocalRepositoryService rService = gs.fact.GetInstance<LocalRepositoryService>();
		// The login type is saved before the login screen is shown.
		rService.Save(gs, "LoginTypeDataId", "LoginTypeLocal");
		ClientLoginService  loginService = gs.fact.GetInstance<ClientLoginService>();
		loginService.ShowInitialLoginScreen(gs);
	}
}
