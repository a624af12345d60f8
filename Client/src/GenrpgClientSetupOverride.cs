/*
 * Runs the base RPG client setup, then registers the Genrpg connector, monster, zone,
 * zone-generation and movement services in the game factory. It finally swaps RpgMouseInputs for
 * GenrpgMouseInputs on the init object.
 */
using Domain;
using Domain.Rpg;
using UnityEngine;

public class GenrpgClientSetupOverride : RpgClientSetupOverride
{
    public override void SetupBeforeUI(GameState gs)
    {
        base.SetupBeforeUI(gs);

        if (gs != null && gs.fact != null)
        {
            gs.fact.Inject<IClientConnectorService>(new GenrpgClientConnectorService());
            gs.fact.Inject<IMonsterGenService>(new GenrpgUnityMonsterGenService());
            gs.fact.Inject<IZoneService>(new GenrpgUnityZoneService());
            gs.fact.Inject<IZoneGenService>(new GenrpgUnityZoneGenService());
            gs.fact.Inject<IMovementOverrideService>(new GenrpgMovementOverrideService());
        }

        // Only a Unity game state has an init object whose input component can be swapped.
        UnityGameState ugs = gs as UnityGameState;

        if (ugs != null)
        {
            GameObjectUtils.ReplaceComponent<RpgMouseInputs, GenrpgMouseInputs>(ugs.GetInitObject());
        }
    }

}
