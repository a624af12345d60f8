using UnityEngine;
using Domain;

public class MonsterController : MovementController
{
	public static int RandSeed = new MyRandom().Next();
	public const float SlopeLimit = 89f;
	public const float StepOffset = 1.5f;
	
	private GameObject monst;
	private UnityWorldMonster wm;
	
	public override void InnerStart()
	{
		base.InnerStart();
		
		// Monsters start stationary; only the turn speed can be overridden below.
		MoveSpeed = 0f;
		RotateSpeed = 100f;
		MaxClimbSteepness = SlopeLimit;

		if (overrides != null)
		{
			if (wm == null)
			{
				// Look the monster up on this controller's own object when monst has not been
				// set elsewhere.
				if (monst == null)
				{
					monst = gameObject;
				}
				wm = GameObjectUtils.GetComponentNamed<UnityWorldMonster>(monst, string.Empty);
			}

			RotateSpeed = overrides.GetBaseRotateSpeed(this, wm);
		}
	}
}
