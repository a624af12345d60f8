/*
 * Builds the client's game state. Init creates fresh settings, factories, data and result set,
 * runs SetupService, registers the Unity-side service implementations, then starts building the UI
 * as a coroutine. An optional per-game override class, found by reflection from the GamePrefix
 * setting, gets a hook before and after the UI is built. Once the screens exist, queued
 * achievement messages are cleared, tutorial hints are hidden when no tutorial is running, the
 * login screen is shown and a notification handler is registered. Any exception in Init is logged,
 * and its stack trace is stored in BaseBehaviour.ErrorString rather than rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Common;
using Domain;
using Services;
using UnityEngine;

/// <summary>
/// Does the client setup of the various systems
/// </summary>
public class SetupClientService
{
	public SetupClientService()
	{
	}

	public void Init(UnityGameState gs, string gamePrefix, string env)
	{
		if (gs == null)
			return;

		// These objects must exist before SetupService runs, because SetupGame receives gs.fact,
		// gs.repoFact and gs.settings as arguments.
		gs.settings = new GameSettings();
		gs.fact = new ObjectFactory(); // this object factory is used only for client objects
		gs.repoFact = new UnityRepositoryFactory(); // this repo factory is used to hold all data objects
		gs.data = new GameData(); // this is the object used to hold core data - populated from repo
		gs.rs = new ResultSet();

		var count = 0;
		// set up the core services
		try
		{
			var ss = new SetupService();
			count = ss.SetupGame(gs.fact, gs.repoFact, gs.settings, gamePrefix, env);
			
			// Runs after SetupGame because it fetches IGameDataService from gs.fact to replace
			// gs.data.
			SetupOtherDataObjects(gs);
            gs.AddComponent<AchievementMessageQueue>();

			var ov = GetOverride(gs);
			if (ov != null)
				ov.SetupBeforeUI(gs);

            // Init returns before the screens exist, so the login screen only appears once this
            // coroutine finishes.
            gs.StartCoroutine(SetupUI(gs));

			var soundService = gs.fact.GetInstance<IAudioService>();
            soundService.PlaySound(gs, "GameMusic1", 0, 0.2f);
		}
		catch (Exception e)
		{
			BaseBehaviour.ErrorString = e.StackTrace;
			gs.Log("Error: " + e.Message + " -- " + e.StackTrace);
		}
	}

	public IUnitySetupOverride GetOverride(GameState gs)
	{
		if (gs == null || gs.settings == null)
			return null;
		
		// For example, a GamePrefix of "Abc" makes the search look for a type named
		// "AbcClientSetupOverride"; Assembly.GetType needs the full type name.
		var classname = gs.settings.Find("GamePrefix") + "ClientSetupOverride";
		Type type = null;
		
		// gets us to the specific class
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			type = assembly.GetType(classname);
			if (type != null)
				break;
		}
		
		if (type == null)
			return null;
		
		// A found type that doesn't implement IUnitySetupOverride gives null here, and the hooks
		// are then skipped.
		var ov = Activator.CreateInstance(type) as IUnitySetupOverride;
		return ov;
	}

	IEnumerator SetupUI(UnityGameState gs)
    {
        // Each yield return 1 waits one frame: the screens are created one frame after Init, and
        // AfterSetupUI runs one frame after that.
        yield return 1;
        UIGen gi = new UIGen();
        gi.CreateUIScreens(gs);

        yield return 1;

        AfterSetupUI(gs);
    }

    public virtual void AfterSetupUI(UnityGameState gs)
	{
		// Repeats the reflection lookup, so a new override instance is created instead of reusing
		// the one from Init.
		var ov = GetOverride(gs);
		if (ov != null)
    		ov.SetupAfterUI(gs);
		
		AchievementMessageQueue amq;
		if (gs != null)
		{
			amq = gs.GetComponent<AchievementMessageQueue>();
			if (amq != null)
			 	amq.ClearAchievements();
        }
        
		ITutorialService t = gs.fact.GetInstance<ITutorialService>();
		if (t != null)
		{
	        if (t.GetCurrentTutorial(gs) == null)
	        {
				t.HideAllArrows(gs);
				t.HideMessage(gs);
			}            
		}
		var cls = gs.fact.GetInstance<ClientLoginService>();
		cls.ShowInitialLoginScreen(gs);
        gs.Log("Showed initial login screen");
        
		SetupNotifications(gs);
	}
    
	public void SetupNotifications(UnityGameState gs)
	{
		INotificationHandler manager = null;

		if (manager == null)
		{
			// The handler is added as a component on gs and then registered in the factory as
			// INotificationHandler.
			manager = gs.AddComponent<PingNotificationHandler>();
		}

		if (manager != null)
			gs.fact.Inject<INotificationHandler>(manager);
	}

	/// <summary>
	/// set up other services such as FPS, Ads
	/// </summary>
	/// <param name="gs">The UnityGameState object</param>
	public virtual void SetupOtherDataObjects(UnityGameState gs)
	{
		if (gs == null || gs.fact == null)
			return;
		
		gs.fact.Inject<IScreenService>(new UnityScreenService());
	    gs.fact.Inject<IWWWFactory>(new UnityWWWFactory());
	    gs.fact.Inject<IArtService>(new UnityArtService());
		gs.fact.Inject<IAudioService>(new UnityAudioService());
	    gs.fact.Inject<ITutorialService>(new UnityTutorialService());
		gs.fact.Inject<IBoardPieceService>(new UnityBoardPieceService());
		gs.fact.Inject<BoardCellService>(new UnityBoardCellService());
		gs.fact.Inject<INotificationService>(new ClientNotificationService());

		gs.fact.Inject<IAchievementService>(new UnityAchievementService());

		gs.fact.Inject<MessageService>(new UnityMessageService());
        gs.fact.Inject<IMonetizationService>(new UnityMonetizationService());

        
        gs.fact.Inject<ClientLoginService>(new UnityClientLoginService());
		gs.fact.Inject<INetworkService>(new FacebookService());
		// The log service from setup is removed before the Unity one, backed by gs.repoFact, is
		// injected.
		gs.fact.Remove<ILogService>();
		gs.fact.Inject<ILogService>(new UnityLogService(gs.repoFact));

        gs.fact.Inject<IAdService>(new UnityAdService());
        //load all the static data into the game model
        var gds = gs.fact.GetInstance<IGameDataService>();
		// Replaces the empty GameData created in Init with static data loaded through the
		// repository factory.
		gs.data = gds.GetGameData(gs.fact, gs.repoFact, gs.settings, false);

	}

}
