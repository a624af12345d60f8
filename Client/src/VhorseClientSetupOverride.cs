/*
 * Registers the Vhorse versions of the client services and input components before the UI is
 * built. The base RPG setup runs first, so each Inject here comes after the base registration for
 * the same interface. On a Unity game state it then adds keyboard input outside the live
 * environment and creates the chat object. Finally it swaps three components on the init object
 * for their Vhorse versions.
 */
using Common;
using Domain;
using Domain.Rpg;
using UnityEngine;
using Services;
using Domain.Vhorse;
using IrcClasses;

public class VhorseClientSetupOverride:RpgClientSetupOverride
{
	public VhorseClientSetupOverride() : base()
	{
	}

	public override void SetupBeforeUI(GameState gs)
	{
		// Runs before the injections below so that they are made after the base ones.
		base.SetupBeforeUI(gs);

		if (gs != null && gs.fact != null)
		{
			gs.fact.Inject<IClientConnectorService>(new VhorseClientConnectorService());

			gs.fact.Inject<IMonsterGenService>(new VhorseUnityMonsterGenService());
			gs.fact.Inject<IZoneService>(new VhorseUnityZoneService());



			gs.fact.Inject<IZoneGenService>(new VhorseUnityZoneGenService());


			gs.fact.Inject<IMovementOverrideService> (new VhorseMovementOverrideService());
			gs.fact.Inject<IAnimalDataService> (new VhorseUnityAnimalDataService());
			gs.fact.Inject<IVhorseEventDataService>(new VhorseUnityEventDataService());

			gs.fact.Inject<IScreenService>(new VhorseUnityScreenService());

			gs.fact.Inject<ClientLoginService>(new VhorseClientLoginService());

			gs.fact.Inject<IWorldService> (new VhorseUnityWorldService ());

		}

		UnityGameState ugs = gs as UnityGameState;
		if (ugs != null)
		{
			// Any "Env" value other than "Live" gets the keyboard input component.
			if (gs.settings.Find("Env") != "Live")
			{
				ugs.AddComponent<VhorseKeyboardInputs>();
			}

			// The chat, which the login connects and the logout disconnects.
			new GameObject("IrcGui").AddComponent<IrcGui>();
		}

		
		// Each ReplaceComponent call names the component to take off the init object and the
		// Vhorse type to put in its place; mouse input, overlay messages and the overhead map are
		// swapped this way.
		GameObjectUtils.ReplaceComponent<RpgMouseInputs,VhorseMouseInputs> (ugs.GetInitObject ());



		//replace RpgOverlayMessageQueue with an Vhorse one
		GameObjectUtils.ReplaceComponent<RpgOverlayMessageQueue,VhorseOverlayMessageQueue> (ugs.GetInitObject ());


		GameObjectUtils.ReplaceComponent<OverheadMapHandler,VhorseOverheadMapHandler> (ugs.GetInitObject ());

	}
}
