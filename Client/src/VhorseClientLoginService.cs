using UnityEngine;
using Domain;
using Services;
using Domain.Rpg;
using IrcClasses;

public class VhorseClientLoginService:RpgClientLoginService
{
	public VhorseClientLoginService() : base()
	{
	}


	public static MyRandom zoneRand = new MyRandom();

	/// <summary>
	/// After login this queues friends, the player's animals and the tutorial start as one
	/// batch. It then starts the tutorial, places the character at world 1 entrance "c" and swaps
	/// to the main menu and quest screens.
	/// </summary>
	public override void AfterUserLogin(GameState gs)
	{
	   if (gs == null || gs.fact == null)
		{
			return;
		}

		IScreenService screenService = gs.fact.GetInstance<IScreenService>();

		ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();

		System.Collections.Generic.IList<Command> comms = new System.Collections.Generic.List<Command>();
		Command comm = null;

		comm = new Command();
		comm.Name = "LoadFriends";
		comms.Add(comm);



		comm = new Command();
		comm.Name = "LoadCurrentUserAnimals";
		comms.Add(comm);

		// The server starts the tutorial on its own character too, so the steps the server's
		// commands finish are kept there.
		comm = new Command();
		comm.Name = "StartTutorial";
		comm.SetVar("tutorialname", "gettingstarted");
		comms.Add(comm);



		ccs.GetData(gs,comms);


		ITutorialService tutServ = gs.fact.GetInstance<ITutorialService>();

		tutServ.StartTutorial(gs,"gettingstarted");

		RpgCharacter rch = gs.ch as RpgCharacter;
		if (rch != null)
		{
			
			rch.WorldId = 1;

			Debug.Log ("Start zone: " + rch.ZoneId);
			rch.ZoneEntrance = "c";

			// The flag is set before the screens are removed, so the loading screen stays up while
			// the menus are rebuilt.
			UnityScreenService.ForceShowLoadingScreen = true;
			screenService.RemoveAllScreens(gs,true);

			screenService.ShowScreen(gs,"MainMenu");
			screenService.ShowScreen(gs,"Quests");

		}


		ILogService lserv = gs.fact.GetInstance<ILogService>();
		lserv.AddPlayerActionLog(gs, "ClientLogin", "true");
	}



	/// <summary>
	/// Completed quests are loaded only after the base download has run and a character exists. A
	/// null result keeps any quest list already held.
	/// </summary>
	public override void OnLocalDownloadData(GameState gs)
	{
	    base.OnLocalDownloadData(gs);

		if (gs != null && gs.fact != null && gs.ch != null)
		{  
			Domain.Rpg.IQuestService qserv = gs.fact.GetInstance<Domain.Rpg.IQuestService>();

			CompletedQuestList quests = qserv.LoadCompletedQuests(gs,gs.ch.Id);

			if (quests != null)
			{
				gs.quests = quests;
			}
	     }

	}




	public override void OnLogin(GameState gs, string msg = "", string screenName="")
	{
		// This is set before the base login so the loading screen shows during it. The chat
		// connect and the HUD dispatch happen only once a factory exists.
		UnityScreenService.ForceShowLoadingScreen = true;
		base.OnLogin(gs,msg, screenName);

		if (gs == null || gs.fact == null)
		{
			return;
		}

		if (IrcClasses.IrcGui.Instance != null)
		{
			IrcGui.Instance.Connect(gs);
		}

		gs.Dispatch("HUD");

	}

	/// <summary>
	/// Quests are saved and cleared before the base logout runs, while the game state still holds
	/// them. Chat disconnects last.
	/// </summary>
	public override void OnLogout(GameState gs, string errorMsg = "")
	{

		if (gs != null && gs.fact != null)
		{  
			Domain.Rpg.IQuestService qserv = gs.fact.GetInstance<Domain.Rpg.IQuestService>();

			qserv.SaveCompletedQuests(gs,gs.quests);

			gs.quests = null;
		}
		base.OnLogout(gs,errorMsg);
		if (IrcClasses.IrcGui.Instance != null)
		{
			IrcGui.Instance.Disconnect();
		}


	}

}
