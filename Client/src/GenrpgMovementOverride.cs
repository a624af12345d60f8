/*
 * Fixed movement tuning: speed ranges from -2 to 5, rotation uses base speed 180 with no scaling,
 * and the animation is picked from the sign of the speed. Combat is allowed, speed is not kept
 * after a click, and the ground angle is not fixed.
 */
using Domain;
using Domain.Rpg;
using UnityEngine;

public class GenrpgMovementOverride : IMovementOverride
{
    public virtual bool MaintainSpeedAfterClick()
    {
        return false;
    }

    public virtual float MinSpeed(MovementController mc, IWorldMonster comp)
    {
        return -2f;
    }

    public virtual float MaxSpeed(MovementController mc, IWorldMonster comp)
    {
        return 5f;
    }

    /// <summary>
    /// MaxSpeed is read through the virtual call, so a subclass that changes MaxSpeed also changes
    /// the increment.
    /// </summary>
    public virtual float SpeedIncrement(MovementController mc, IWorldMonster comp)
    {
        return MaxSpeed(mc, comp);
    }

    public virtual float GetAnimationSpeed(GameObject go, string animName, MovementController mc, IWorldMonster comp)
    {
        return 0.58000004f;
    }

    public virtual float GetRotateScaling(float dx, MovementController mc, IWorldMonster comp)
    {
        return 1f;
    }

    public virtual string GetAnimBasedOnSpeed(float speed, MovementController mc, IWorldMonster comp)
    {
        // Only an exact zero gives idle; e.g. MinSpeed -2 gives walk and MaxSpeed 5 gives run.
        if (speed == 0)
        {
            return "idle";
        }
        else if (speed < 0)
        {
            return "walk";
        }
        else
        {
            return "run";
        }
    }

    public virtual bool FixObjectGroundAngle()
    {
        return false;
    }

    public virtual float GetBaseRotateSpeed(MovementController mc, IWorldMonster comp)
    {
        return 180.0f;
    }

    public virtual bool AllowCombat()
    {
        return true;
    }

}
