/*
 * Hands out a new GenrpgMovementOverride on each call; the override holds no state.
 */
using Domain;
using Domain.Rpg;
using Services;
using UnityEngine;

public class GenrpgMovementOverrideService : IMovementOverrideService
{
    public virtual IMovementOverride GetOverride(GameState gs)
    {
        return new GenrpgMovementOverride();
    }
}
