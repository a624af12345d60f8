/*
 * Tunes movement for horses. Speed limits and step size follow MoveSpeed, the animation is picked
 * from the current speed, and playback rates are set per animation. Turning scales with the
 * animal's stat 1, and combat is turned off.
 */
using UnityEngine;

using Domain;
using Domain.Rpg;

public class VhorseMovementOverride : IMovementOverride
	{

		public virtual float GetAnimationSpeed(GameObject go, string animName ,MovementController mc, IWorldMonster comp)
	{
		if (comp == null || mc == null) {
			return 1;			
		}
		// Speed is floored at 0.1 and scaled to a 60 fps baseline. MoveSpeed 2 at 30 fps gives 4,
		// so walk plays at 45 / 4 = 11.25.
		float spd = System.Math.Max(0.1f,mc.MoveSpeed);
		spd *= 60.0f / Application.targetFrameRate;	
		
		if (animName == "idle") {
			return 1/spd;
		}
		if (animName == "trot"|| animName == "run") {
			return 13 / spd;
		}
		if (animName == "walk") {
			return 45 / spd;
		}
		if (animName == "canter") {
			return  8 / spd;
		}
		if (animName == "gallop") {
			return  5 / spd;
		}
		
		return 1/spd;
	}

	public virtual bool MaintainSpeedAfterClick()
	{
		return true;
	}

	/// <summary>
	/// Both bounds scale with the step. MoveSpeed 2 gives a step of 0.01, a minimum of -0.02 and a
	/// maximum of 0.15.
	/// </summary>
	public virtual float MinSpeed(MovementController mc, IWorldMonster comp)
	{
		return -2 * SpeedIncrement(mc,comp);
	}

	public virtual float MaxSpeed(MovementController mc, IWorldMonster comp)
	{
		return 15 * SpeedIncrement(mc,comp);
	}

	public virtual float SpeedIncrement(MovementController mc, IWorldMonster comp)
	{
		if (mc == null) {
			return 0.005f;
		}
		return mc.MoveSpeed * 0.005f;
	}

	public virtual string GetAnimBasedOnSpeed(float spd, MovementController mc, IWorldMonster comp)
	{
		float absspd = Mathf.Abs(spd);
		float increm = SpeedIncrement(mc,comp);

		float mult = 1;
		increm *= mult;

		if (absspd < increm / 20.0f) {
			return "idle";
		}
		if (spd == 0) {
			return "idle";
		}

		// Any positive speed walks; only negative speeds step through the graded animations.
		if (spd > 0 ) {
			return "walk";
		}	
		
		// With a step of 0.01, magnitudes up to 0.005 graze, up to 0.015 walk, up to 0.058 trot,
		// up to 0.081 canter, and anything faster gallops.
		if (absspd <= 0.5 * increm) {
			return "walk_graze";
		}
		if (absspd <= 1.5 * increm ) {
			return "walk";
		}
		if (absspd <= 5.8 * increm ) {
			return "trot";
		}
		if (absspd <= 8.1 * increm ) {
			return "canter";
		}

		return "gallop";
	}

	public virtual float GetRotateScaling(float dx, MovementController mc, IWorldMonster comp)
	{
		float mult = 1;
		Domain.Vhorse.Animal ani = null;
		if (comp != null) {
			Domain.Vhorse.VhorseMonsterGenData vmgd = comp.GenData as Domain.Vhorse.VhorseMonsterGenData;
			if (vmgd != null) {
				ani = vmgd.Animal;
			}
			if (ani != null) {
				// The multiplier is stat 1 over 120, clamped to the range 0.2 to 2.5, so a total
				// of 180 gives 1.5. A zero dx never turns.
				mult = (ani.GetStat(1).Base + ani.GetStat(1).Bonus) / 120.0f;
			}
			if (mult < 0.2f) {
				mult = 0.2f;
			}
			if (mult > 2.5f) {
				mult = 2.5f;
			}
		}
		if (dx == 0) {
			return 0;
		}
		return 1 * mult; 
	}

	public virtual bool FixObjectGroundAngle()
	{
		return true;
	}

	public virtual float GetBaseRotateSpeed(MovementController mc, IWorldMonster comp)
	{
		float mult = 1;
		Domain.Vhorse.Animal ani = null;
		if (comp != null) {
			Domain.Vhorse.VhorseMonsterGenData vmgd = comp.GenData as Domain.Vhorse.VhorseMonsterGenData;
			if (vmgd != null) {
				ani = vmgd.Animal;
			}
			if (ani != null) {
				// The multiplier is clamped to the range 0.5 to 1.5 and then multiplied by 3. A
				// total of 60 gives 1.5, and with no animal the result is 3.
				mult = (ani.GetStat(1).Base + ani.GetStat(1).Bonus) / 120.0f;
			}
			if (mult < 0.5f) {
				mult = 0.5f;
			}
			if (mult > 1.5f) {
				mult = 1.5f;
			}
		}
		return 3 * mult;
	}

	public virtual bool AllowCombat()
	{
		return false;
	}
}
