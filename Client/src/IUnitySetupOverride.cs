/*
 * Setup hooks for a game state, one run before the UI, one after.
 */
using UnityEngine;
using Domain;

public interface IUnitySetupOverride
{
    void SetupBeforeUI(GameState gs);
    void SetupAfterUI(GameState gs);
}
