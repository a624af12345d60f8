/*
 * Hooks that let movement be tuned: animation speed and choice, rotation, speed limits and steps,
 * ground alignment and whether combat is allowed. Most take the MovementController and an optional
 * IWorldMonster.
 */
using UnityEngine;
using Domain.Rpg;
using Domain;

public interface IMovementOverride
{
    float GetAnimationSpeed(GameObject go, string animName, MovementController mc, IWorldMonster comp = null);
    float GetRotateScaling(float dx,MovementController mc, IWorldMonster comp = null);
    bool FixObjectGroundAngle();
    float GetBaseRotateSpeed(MovementController mc, IWorldMonster comp = null);
    bool AllowCombat();
    string GetAnimBasedOnSpeed(float speed, MovementController mc, IWorldMonster comp = null);
    bool MaintainSpeedAfterClick();
    float MaxSpeed(MovementController mc, IWorldMonster comp = null);
    float MinSpeed(MovementController mc, IWorldMonster comp = null);
    float SpeedIncrement(MovementController mc, IWorldMonster comp = null);

}
