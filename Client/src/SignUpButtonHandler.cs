/*
 * Handles the sign-up screen and its submit click: checks the age box, blocks clicks sent within
 * five seconds of one another, validates the inputs, and sends a batch of three commands. ShowData
 * runs again when the screen is opened or an answer arrives; it shows the status text and lifts
 * the five-second wait.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Services;
using Domain;
using Common;

public class SignUpButtonHandler : ScreenHandler
{
	/// <summary>
	/// Starts ten seconds in the past, so the first click is never blocked.
	/// </summary>
	private DateTime LastClickTime = DateTime.UtcNow.AddSeconds(-10);

	public SignUpButtonHandler() : base()
	{
	}

	void Start()
	{
		this.LastClickTime = DateTime.UtcNow.AddSeconds(-10);
	}

	public override string GetScreenName()
	{
		return "SignUp";
	}

	public override void ShowData(object obj = null)
	{
		// The answer, or a new opening of the screen, ends the wait for the last send.
		this.LastClickTime = DateTime.UtcNow.AddSeconds(-10);
		string txt = string.Empty;
		if (obj != null)
		{
			txt = obj.ToString();
			SetText("StatusText", txt);
		}
		else
			SetText("StatusText", string.Empty);
	}

	protected override void InnerOnClick(string nm)
	{
		IScreenService sService = gs.fact.GetInstance<IScreenService>();
		// age
		if (!sService.IsChecked(gs, "SignUp", "OldEnoughCheck"))
		{
			sService.SetText(gs, "SignUp", "StatusText", 
				"You must be at least 13 years old to play this game.");
			return;
		}
		// Clicking 3 s after a send shows "Still sending data..."; clicking after 5 s sends again.
		if (this.LastClickTime > DateTime.UtcNow.AddSeconds(-5))
		{
			this.SetText("StatusText", "Still sending data...");
			return;
		}
		if (gs == null ||  gs.settings == null)
			return;
		string name = GetText("1ScreenNameInput");
		string email = GetText("2EmailInput");
		string networkId = email;
		string password = GetText("4PasswordInput");

		string networkName = gs.settings.Find("NetworkName");
		// The network name used in validation and sent to the server is always "Username".
		networkName = "Username";
		if (networkId != null)
			networkId = networkId.ToLower();
		// check input
		IUserService uService = gs.fact.GetInstance<IUserService>();
		// Checks run in order (screen name, then password, then email), and only the first error
		// is shown.
		string error = uService.ScreenNameError(gs, name, networkName);
		if (string.IsNullOrEmpty(error))
			error = uService.PasswordError(gs, password);
		if (string.IsNullOrEmpty(error))
			error = uService.EmailError(gs, email, networkName);
		if (!string.IsNullOrEmpty(error))
		{
			this.SetText("StatusText", error);
			return;
		}
		ClientCommandService comServ = gs.fact.GetInstance<ClientCommandService>();

		List<Command> comms = new List<Command>();
		Command comm = new Command();
		comm.Name = "SignUp";
		comm.SetVar("email", email);
		comm.SetVar("networkid", networkId);
		comm.SetVar("networkname", networkName);
		comm.SetVar("password", password);
		comm.SetVar("name", name);
		// SignUp goes first, so the character and game data loads come after the account exists.
		comms.Add(comm);

		comm = new Command();
		comm.Name = "LoadCharData";
		comms.Add(comm);
		comm = new Command();
		comm.Name = "LoadGameData";
		comms.Add(comm);
		// The time is stamped right before sending, which starts the five-second block.
		this.LastClickTime = DateTime.UtcNow;
		comServ.GetData(gs, comms, false);

		SetText("StatusText", "Sending Signup Data");
	}
}
