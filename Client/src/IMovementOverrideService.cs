/*
 * Service that returns the movement override to use for a game state.
 */
using UnityEngine;
using Domain;

public interface IMovementOverrideService : IService
{
    IMovementOverride GetOverride(GameState gs);
}
