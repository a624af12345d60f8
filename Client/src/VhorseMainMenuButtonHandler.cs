/*
 * Routes main menu button clicks by object name. VhorseButtonHandler gets the first chance at
 * every name; the ranch, external link and new game buttons are handled here; anything else goes
 * to the base HUD handler.
 */
using UnityEngine;
using Domain;
using Domain.Vhorse;
using Services;


public class VhorseMainMenuButtonHandler : RpgHUDButtonHandler
{

	protected override void InnerOnClick(string nm)
	{
			if (gs==null || gs.fact==null) {return;}
			if (string.IsNullOrEmpty(nm)) {return;}
				// A true result means the shared handler took the click, so no branch below runs.
				if (VhorseButtonHandler.OnClick(gs, nm, null)) {
					return;
				}
				if (nm=="RanchesButton") {
					if (gs.user==null) {return;}
					ClientCommandService ss = gs.fact.GetInstance<ClientCommandService>(); 
					Command cmd = new Command();
					cmd.Name="LoadChars";
					// The ranch list is requested as a "LoadChars" command to the client command
					// service.
					ss.GetData(gs, cmd);
					return;
				}

				if (nm=="DiscordButton") {
					string path="https://discord.gg/example"; 					
					URLUtils.OpenURL(gs, path, true);
					return;
				}

				if (nm=="NewGameButton") {
					if (gs.user==null) {return;}
					// Players who already have animals go to the NewGame screen; players with none
					// are sent a "ClaimFreeAnimal" command and shown a hint.
					if (gs.fullAnimals.Count > 0) {
						IScreenService scr = gs.fact.GetInstance<IScreenService>();
						scr.ShowScreen(gs, "NewGame", true, null);
					}
					else {
						ClientCommandService ss = gs.fact.GetInstance<ClientCommandService>();
						Command cmd = new Command();
						cmd.Name="ClaimFreeAnimal";
						ss.GetData(gs, cmd);
						IScreenService scr = gs.fact.GetInstance<IScreenService>();
						scr.SetText(gs, "MainMenu", "HowToPlayText", "No mounts! Let's get you one!");
						Command rideCmd = new Command();
						rideCmd.Name="RideAnimal";
						ITutorialService tutServ = gs.fact.GetInstance<ITutorialService>();
						// The tutorial step is finished only when the current tutorial command
						// allows a "RideAnimal" command, and a chime plays when it is.
						if (tutServ.HaveTutorialCommand(gs) && tutServ.CanPerformTutorialCommand(gs, rideCmd)) {
							tutServ.FinishCurrentTutorialStep(gs);
							IAudioService audio = gs.fact.GetInstance<IAudioService>();
							audio.PlaySound(gs, "chime", 1, 1f);
						}
					}
					return;
				}


				base.InnerOnClick (nm);
	}
}
