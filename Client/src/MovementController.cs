using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object=UnityEngine.Object;
using Domain;
using Domain.Rpg;
using Services;

public class MovementController : BaseBehaviour {
	public const float SwimDepth = 1.2f;
	public float MoveSpeed = 10;
	public float RotateSpeed = 75;
	public float JumpHeight = 1;
	public float MaxClimbSteepness = 1;

	public float avatarLength = 3f;
	public float maxHeight = 3.5f;
	public float currMoveSpeed;

	public bool MoveToTargetAngle;
	public float TargetAngle;
	public float LastSpeed;
	public bool UseTargetPosition;
	public float TargetX;
	public float TargetZ;
	public float TargetY;
	public float StartX;
	public float StartZ;
	public float StartY;
	
	private bool isSwimming;
	private bool clearJump;
	
	private int currFrame = 0;
	private UnityGameState ugs = null;
	private GameObject monster = null;
	private CharacterController cc = null;
	private UnityWorldMonster wm = null;
	private MonsterAnimationController monsterAnimCont;
	private Animation anim = null;
	private IZoneGenService zgs = null;
	
	private float rotSpeed;
	private float moveSpeed;
	private float animSpeedBase;
	
	private float delta; // amount of time in units covered by this frame
	private float targetDeltaTime; // the amount of time we'd expect to pass on this frame were running at the target framerate
	
	private float lastDy = 0; // y delta on last step
	private float rotateAmount; // how much we rotate - used for animation
	private float mx; // "new" location
	private float my;
	private float mz;
	private float dx; // speed deltas based on keyboard input
	private float dz;
	private float dy;
	private float nx; // new dx/dz with rotation
	private float ny;
	private float nz;
	private float animSpeedDx;
	private float nrot; // rotation which the monster needs to take (converted from degrees to radians)
	private double sin; // sin and cos of nrot which will
	private double cos; // be used to rotate vectors
	private float startRotateAmount;
	private Vector3 anglePos = Vector3.zero;
	private Vector3 startpos = Vector3.zero; // starting position
	private float size; // zone size
	private float border; // border distance around zone (where we can no longer move)
	private int ticks = 0; // tracks how many ticks (frames) we've been jumping for
	private float artScale = 1;
	private float endHgt;
	private RaycastHit startHit;
	private RaycastHit endHit;
	
	private Vector3 endpos = Vector3.zero; // ending position
	private Vector3 normal = Vector3.zero; // normal used for climbing slopes

	private float animationSpeed = 0.58f; // speed of running animation playback
	private string leftAnim = "Anim_idle_look_left_001";
	private string rightAnim = "Anim_idle_look_right_001";
	private string jumpAnim = "gallop_jump";
	private float turnAnimWeight = 0.5f;
	private string animName = string.Empty;
	private string prereqAnim = string.Empty;
	private string currAnim = "idle";

	private float sKeyPct = 0f;
	private float wKeyPct = 0f;
	private float jKeyPct = 0f;
	
	private float oldDist = 0f;
	private float newDist = 0f;
	
	private IDictionary<int,float> _downKeys = new Dictionary<int,float>();
	private List<int> _pressedKeys = new List<int>();
	private List<int> _unpressedKeys = new List<int>();
	
	private bool isPlayer = false;
	public bool IsOtherPlayer = false;
	
	private bool everCheckedNames = false; // yech, these are weird, forced to do this
	private bool everWasPlayer = false;
	private bool isFoal = false;

	private float lastRotateAmount = 0f;
	private float maxRot = 5f;
	private Vector3 oldAngles = Vector3.zero;
	private Vector3 astartpos = Vector3.zero;
	private Vector3 aendpos = Vector3.zero;
	protected Vector3 upVec = Vector3.up;
	
	public bool IsAPlayer() {
		return isPlayer || IsOtherPlayer;
	}

	public IMovementOverride overrides = null;

	bool _isZeroSpeed = false;
	
	public bool IsSwimming() {
		if (gameObject == null || gs == null || gs.zd == null) {
			return false;
		}

		// The 0.001 slack makes an avatar exactly SwimDepth below the water line count as swimming
		// despite float rounding.
		if (gs.zd.WaterHeight >= gameObject.transform.localPosition.y  + SwimDepth - 0.001f) {
			return true;
		}

		return false;
	}
	
	private void Start() {
		InnerStart();
	}

	public virtual float SwimSpeedScale() {
		return 0.5f;
	}
	
	public virtual void InnerStart() {
		MoveSpeed = 10;
		RotateSpeed = 75;
		MaxClimbSteepness = 1;
		
		if (gs.fact != null) {
			var overrideService = gs.fact.GetInstance<IMovementOverrideService>() ;
			overrides = overrideService.GetOverride(gs);
		}
    }

	public void DelaySetSpeedToZero() {
		if (_isZeroSpeed) {
			return;
		}
		
		if (!UseTargetPosition) {
			SetKeyPercent((int) KeyCode.W, 0);
			SetKeyPercent((int) KeyCode.S, 0);
			SetKeyPercent((int) KeyCode.Space, 0);
			return;
		}
		// first tap down a little
		if (LastSpeed > 0) {
			SetKeyPercent((int) KeyCode.W, 0.01f);
		} else if (LastSpeed < 0) {
			SetKeyPercent((int) KeyCode.S, 0.01f);
		}
		
		// This flag stops repeat calls from starting a second coroutine, and SetKeyPercent clears
		// it once a real move key is set.
		_isZeroSpeed = true;
		StartCoroutine(InnerDelaySetSpeedToZero());
	}
	
	private IEnumerator InnerDelaySetSpeedToZero() {
		var stopDist = 0.2f;
		var dpos = gameObject.transform.localPosition;
		var ddx = TargetX - dpos.x;
		var ddz = TargetZ - dpos.z;
		var currDist = Mathf.Sqrt(ddx * ddx + ddz * ddz);
		// if we're already close, just stop
		if (currDist <= stopDist) {
			SetKeyPercent((int) KeyCode.W, 0);
			SetKeyPercent((int) KeyCode.S, 0);
			yield break;
		}
		
		while (true) {
			yield return 1;
			if (!_isZeroSpeed) {
				yield break;
			}
			// if we got farther or if we're close to it, zero
			dpos = gameObject.transform.localPosition;
			ddx = TargetX - dpos.x;
			ddz = TargetZ - dpos.z;
			var newDist = Mathf.Sqrt(ddx * ddx + ddz * ddz);
			// Stopping when the distance grows keeps the avatar from circling a target it has
			// passed.
			if (newDist > currDist || newDist < stopDist) {
				SetKeyPercent((int) KeyCode.W, 0);
				SetKeyPercent((int) KeyCode.S, 0);
				yield break;
			}
			
			currDist = newDist;
		}
	}
	
	public void SetKeyPercent(int codeInt, float percent) {
		if (_downKeys == null) {
			_downKeys = new Dictionary<int, float>();
		}
		if (percent != 0) {
			// set flag if we're moving at all, set so next time we set we can reset to zero
			if (codeInt == (int) KeyCode.W || codeInt == (int) KeyCode.S || codeInt == (int) KeyCode.Space) {
				_isZeroSpeed = false;
			}
		}
		_downKeys[codeInt] = percent;
	}

	public void SetKeyWasPressed(int codeInt) {
		if (_pressedKeys == null) {
			_pressedKeys = new List<int>();
		}
		if (_pressedKeys.Contains(codeInt)) {
			return;
		}
		_pressedKeys.Add(codeInt);
	}

	public bool GetKeyWasPressed(int codeInt) {
		if (_pressedKeys == null) {
			return false;
		}

		return _pressedKeys.Contains(codeInt);
	}

	public void SetKeyWasUnpressed(int codeInt) {
		if (_unpressedKeys == null) {
			_unpressedKeys = new List<int>();
		}
		if (_unpressedKeys.Contains(codeInt)) {
			return;
		}
		_unpressedKeys.Add(codeInt);
	}

	public bool GetKeyWasUnpressed(int codeInt) {
		if (_unpressedKeys == null){ 
			return false;
		}
		return _unpressedKeys.Contains(codeInt);
	}
	
	public float GetKeyPercent(int codeInt) {
		if (_downKeys == null) {
			return 0;
		}
		
		if (!_downKeys.ContainsKey(codeInt)) {
			return 0;
		}
		
		var val = _downKeys[codeInt];
		if (val > 1) {
			val = 1;
		}
		if (val < 0) {
			val = 0;
		}
		
		return val;
	}
	
	public void ClearInputs() {
		_downKeys = new Dictionary<int, float>();
		_pressedKeys = new List<int>();
		_unpressedKeys = new List<int>();
	}

	private void LateUpdate() {
		InnerUpdate();
	}
	
	public virtual bool MaintainSpeedAfterClick() {
		bool isPlayer = gameObject == PlayerObject.Get();
		if (!isPlayer) {
			return false;
		}
		
		if (overrides == null) {
			return false;
		}
		
		return overrides.MaintainSpeedAfterClick();
	}
	
	public virtual float GetMaxSpeed() {
		if (overrides != null) {
			if (wm == null) {
				wm = GameObjectUtils.GetComponentNamed<UnityWorldMonster>(monster, string.Empty);
			}
			return overrides.MaxSpeed(this, wm);
		}
		
		// default player max speed
		return MoveSpeed;
	}
	
	public virtual float GetMinSpeed() {
		if (overrides != null) {
			if (wm == null) {
				wm = GameObjectUtils.GetComponentNamed<UnityWorldMonster>(monster, string.Empty);
			}
			return overrides.MinSpeed(this, wm);
		}
		
		// default player min speed
		return -(MoveSpeed / 3); // slower to go backwards
	}
	
	public virtual float SpeedIncrement() {
		if (overrides != null) {
			if (wm == null) {
				wm = GameObjectUtils.GetComponentNamed<UnityWorldMonster>(monster, string.Empty);
			}
			return overrides.SpeedIncrement(this, wm);
		}
		
		// default player speed increment
		return MoveSpeed;
	}
	
	public virtual string GetAnimBasedOnSpeed(float speed) {
		if (overrides != null) {
			if (wm == null) {
				wm = GameObjectUtils.GetComponentNamed<UnityWorldMonster>(monster, string.Empty);
			}
			return overrides.GetAnimBasedOnSpeed(speed, this, wm);
		}
		
		// default player animation assignment
		if (speed == 0) {
			return "idle";
		}
		
		return "run";
	}
	
	public virtual float GetAnimationSpeed(string animName) {
		if (overrides != null) {
			if (wm == null) {
				wm = GameObjectUtils.GetComponentNamed<UnityWorldMonster>(monster, string.Empty);
			}
			return overrides.GetAnimationSpeed(gameObject, animName, this, wm);
		}
		
		// default player animation speed (animation doesn't adapt to super high framerate)
		return animationSpeed * Application.targetFrameRate / 60;
	}
	
	public virtual float GetRotateScaling(float dx) {
		if (overrides != null) {
			if (wm == null) {
				wm = GameObjectUtils.GetComponentNamed<UnityWorldMonster>(monster, string.Empty);
			}
			return overrides.GetRotateScaling(dx, this, wm);
		}
		
		// default scaling
		return 1f;
	}
	
	protected virtual void InnerUpdate() {
		isPlayer = gameObject == PlayerObject.Get();
		if (!everCheckedNames) {
			everWasPlayer = gameObject.name.IndexOf("Player") >= 0;
			everCheckedNames = true;
			isFoal = gameObject.name.IndexOf("Foal1") >= 0;
		}
		IsOtherPlayer = !isPlayer && everWasPlayer;
		
		currFrame++;
		if (ugs == null) {
			ugs = gs;
		}
		// Without a zone or zone data nothing moves this frame.
		if (ugs == null || ugs.zone == null || gs.zd == null) {
			return;
		}
		delta = Time.deltaTime;
		targetDeltaTime = 1f / Application.targetFrameRate;
		rotSpeed = RotateSpeed * delta;
		moveSpeed = MoveSpeed * delta;
		animSpeedBase = MoveSpeed * targetDeltaTime;

		if (monster == null) {
			monster = transform.gameObject;
		}
		if (monster == null) {
			return;
		}
		if (wm == null) {
			wm = GameObjectUtils.GetComponentNamed<UnityWorldMonster>(monster, string.Empty);
		}
		// don't move locally if we've been killed
		if (wm != null) {
			if (wm.DataObject != null && wm.DataObject.GetStat((int) CStatGroupEnum.Primary, (int) CPrimaryStatEnum.Life) < 1) {
				return;
			}
		}

		if (cc == null) {
			cc = GameObjectUtils.GetComponentNamed<CharacterController>(monster, string.Empty);
		}
		if (cc == null) {
			return;
		}
		
		// Get the current position here and then set the new position where we calculated it
		// at the end of this method.  That way this component doesn't interfere with other components.
		// start from a reasonable starting point
		// dx/dz will be the net deltas from other players or other sources

	    dz = 0f;
		dx = 0f; 
		animSpeedDx = 0f;
		sKeyPct = GetKeyPercent((int) KeyCode.S);
		wKeyPct = GetKeyPercent((int) KeyCode.W);
		if (!MaintainSpeedAfterClick()) {
			dx += sKeyPct * moveSpeed;
			dx -= wKeyPct * moveSpeed;
			animSpeedDx += sKeyPct * animSpeedBase;
			animSpeedDx -= wKeyPct * animSpeedBase;
		} else {
			// maintain speed mode, like Zelda
			if (isPlayer) {
				currMoveSpeed = AlterSpeedOnKeys(currMoveSpeed, (int) KeyCode.W, (int) KeyCode.S);
			}
			else {
				currMoveSpeed = moveSpeed;
				// "all" other players have zero delta to use as baseline before modification
			}
			dx = currMoveSpeed;
			animSpeedDx = dx;
		}
		
		// apply movement when player or other players are swimming
		if (isPlayer || IsOtherPlayer) {
			if (IsSwimming()) {
				dx *= SwimSpeedScale();
				animSpeedDx *= SwimSpeedScale();
			}
		}
		
		if (IsOtherPlayer) {
			// for other players they always run forward and occasionally
			// go a little slower
			currMoveSpeed = sKeyPct - wKeyPct; // normalized speed from other player message
			// clamp between a small range to ensure smooth movement
			currMoveSpeed = MathUtils.Clamp(prevOtherPlayerMoveSpeed - MaxOtherPlayerSpeedDelta, currMoveSpeed, prevOtherPlayerMoveSpeed + MaxOtherPlayerSpeedDelta);
			prevOtherPlayerMoveSpeed = currMoveSpeed; // safe to overwrite now
			animSpeedDx = currMoveSpeed;
			dx = currMoveSpeed;
		}
		
		// actually use the speed and position to determine where we end up at
		startpos = monster.transform.localPosition;
		rotateAmount = 0f;
		float rotationScale = 1;
		if (IsOtherPlayer) {
			rotationScale *= 1.02f; // turn a little faster to catch up
		}
	
		if (!isPlayer) {
			AIInnerUpdate(rotationScale);
		} else {
			if (isPlayer) {
				rotateAmount -= GetKeyPercent((int) KeyCode.A) * rotSpeed;
				rotateAmount += GetKeyPercent((int) KeyCode.D) * rotSpeed;
			}
		
			startRotateAmount = rotateAmount; // save for fanciful animation
			rotateAmount *= GetRotateScaling(dx);
			if (rotateAmount != 0) {
				monster.transform.localRotation *= Quaternion.Euler(0, rotateAmount, 0);
			}		
		}
		
		// "new" position and delta
		mx = 0;
		my = 0;
		mz = 0;

		if (!MaintainSpeedAfterClick()) {
			currMoveSpeed = dx;
		}

		if (monsterAnimCont == null) {
			monsterAnimCont = GameObjectUtils.GetComponentNamed<MonsterAnimationController>(monster, string.Empty);
		}
		
		if (monsterAnimCont != null) {
			animName = GetAnimBasedOnSpeed(animSpeedDx);
			prereqAnim = currAnim;
			animationSpeed = GetAnimationSpeed(animName);
			artScale = 1;
			if (wm != null && artScale > 0) {
				// Since artScale is set to 1 just above, this division leaves the speed unchanged.
				animationSpeed *= 1f/artScale; // so pets with really big art move normal speed because the art obj has a larger location space between edges
			}
			prereqAnim = animName;
			
            // jump anim for looking busy
			if (GetKeyPercent((int) KeyCode.Space) > 0 && currMoveSpeed < 0.09f) {
				animName = jumpAnim;
				monsterAnimCont.PlayAnimation(animName, WrapMode.Loop, 0.85f, prereqAnim, PlayMode.StopAll);
			} else {
				monsterAnimCont.PlayAnimation(animName, WrapMode.Loop,  MoveSpeed * animationSpeed * -animSpeedDx, prereqAnim, PlayMode.StopAll);
			}
			currAnim = animName;
			if (anim == null) {
				anim = GameObjectUtils.GetComponentNamed<Animation>(monster, string.Empty);
			}
			// Left and right turn animations are blended by the sign of last frame's turn, and
			// each one is faded to zero weight when not turning that way.
			if (isPlayer || IsOtherPlayer || lastRotateAmount != startRotateAmount) {
				if (anim != null && !isFoal) {
					if (lastRotateAmount > 0) {
						anim.Blend(rightAnim, turnAnimWeight, monsterAnimCont.GetCrossFadeTime());
					} else {
						anim.Blend(rightAnim, 0, monsterAnimCont.GetCrossFadeTime());
					}
					if (lastRotateAmount < 0) {
						anim.Blend(leftAnim, turnAnimWeight, monsterAnimCont.GetCrossFadeTime());
					} else {
						anim.Blend(leftAnim, 0, monsterAnimCont.GetCrossFadeTime());
					}
				}
			}
			lastRotateAmount = startRotateAmount;
		}
		
		// set our endpos to start pos in case we don't move
		endpos = startpos;
		
		if (dx != 0 || dz != 0) {
			// we made changes, we're going to have to apply them
			// Now we apply the rotation above to our new x/z deltas (make it "local" to the monster)
			nrot = GameObjectUtils.GetUpAxisRotation(monster);
			sin = Math.Sin(nrot * Math.PI / 180);
			cos = Math.Cos(nrot * Math.PI / 180);
			// This turns the local deltas by the up-axis angle into world x/z; with a rotation of
			// 0, nz equals -dx and nx equals dz.
			nz = (float) -((dx * cos) + (dz * sin));
			nx = (float) ((dz * cos) - (dx * sin));
			mx = startpos.x + nx;
			my = startpos.y + ny;
			mz = startpos.z + nz;
		
			// now check for bound conditions
			if (zgs == null) {
				zgs = gs.fact.GetInstance<IZoneGenService>();
			}

			if (zgs != null && gs.zd != null) { 
				size = zgs.GetZoneSize(gs);
				border = size * gs.zd.ZoneEdgePercent;
				if (UnityZoneGenService.WorldGenTest) {
					border = 4f;
				}
			
				// Positions are held inside a border that is a fraction of the zone size, e.g. a
				// size of 200 with an edge percent of 0.05 keeps x and z between 10 and 190.
				mx = MathUtils.Clamp(border, mx, size - border);
				mz = MathUtils.Clamp(border, mz, size - border);
			
				// now actually use the new locations
				endpos = new Vector3(mx, my, mz);
			}
			
			if (UseTargetPosition) {
				oldDist = ((startpos.x - TargetX) * (startpos.x - TargetX)) + ((startpos.z - TargetZ) * (startpos.z - TargetZ));
				newDist = ((endpos.x - TargetX) * (endpos.x - TargetX)) + ((endpos.z - TargetZ) * (endpos.z - TargetZ));
				// Distances are compared squared, since only which one is larger matters.
				if (newDist > oldDist) {
					// start to ease up quickly
					SetKeyPercent((int) KeyCode.W, GetKeyPercent((int) KeyCode.W) / 2);
					SetKeyPercent((int) KeyCode.S, GetKeyPercent((int) KeyCode.S) / 2);
				}
			}
		}
		
		// climbing code
		var climbed = false;
		if (!IsSwimming() && cc != null && isPlayer) {
			var st = gs.zd.GetSteepness(endpos.x, endpos.z);
			if (st > MaxClimbSteepness) {
				// A short downward ray finding non-terrain ground under the avatar counts as standing
				// on a foothold, so the steep slope is not pushed back.
				RaycastHit footHit;
				climbed = Physics.Raycast(transform.position, Vector3.down, out footHit, 0.5f) && !(footHit.collider is TerrainCollider);
				if (!climbed) {
					// now we're too steep... we've tried to climb it
					var unityData = gs.zd as UnityZoneGenData;
					if (unityData != null) {
						normal = unityData.GetInterpolatedNormal(endpos.x, endpos.z);
						// A slope that is too steep moves the end position along the terrain
						// normal's x/z, pushing the avatar off the slope instead of up it.
						endpos = new Vector3(endpos.x + (normal.x * 0.24f), endpos.y, endpos.z + (normal.z * 0.24f));
					}
				}
			}
		}
		
		var hgt = gs.zd.SampleHeight(endpos.x, 1000.0f, endpos.z);
		endHgt = hgt;
		// Height is first held at the current y so the step only lowers through the gravity branch
		// below.
		if (startpos.y > endHgt) { // don't drop precipitously downhill
			endHgt = startpos.y;
		}
		
		// but don't go below water
		if (endHgt < gs.zd.WaterHeight - SwimDepth) {
			endHgt = gs.zd.WaterHeight - SwimDepth;
		}
		
		// gravitate downward
		if (IsSwimming() || climbed) {
			lastDy = 0; // drop regardless, nullify graviy
		} else {
			lastDy = -1;
			// Out of water the avatar falls one unit each frame; the terrain check further down
			// lifts it back onto the ground.
			endHgt = endpos.y + lastDy; // screw logic, drop like a stone and sample later for walking up a higher slope or off a cliff
		}
		ny = 0;
		
		// jumping code (could be gravity)
		if (GetKeyPercent((int) KeyCode.Space) > 0 && currMoveSpeed < 0.09f) {
			// TargetY of zero means no jump is in progress, so the peak is fixed once from the
			// ground height at the jump's start.
			if (TargetY == 0) {
				maxHeight = 3.5f * JumpHeight; // scale
				TargetY = hgt + maxHeight;
			}
			// The avatar rises 0.35 per frame until it reaches the peak, then clearJump holds it
			// falling at 0.25 per frame until it lands.
			if (startpos.y < TargetY && !clearJump) {
				ny = 0.35f;
			} else {
				ny = -0.25f;
				TargetY = 0;
				ticks = 0;
				clearJump = true;
			}
			endHgt = startpos.y + ny; // ignore terrain sampling and just use jump offset
		}
		// Nothing may end below the sampled terrain, and landing there clears clearJump so the
		// next jump can start.
		if (endHgt < hgt) {
			endHgt = hgt;
			clearJump = false;
		}
		
		endpos = new Vector3(endpos.x, endHgt, endpos.z);
	    
		// While the zone is being generated the position is set directly instead of moving through
		// the character controller.
		if (cc != null && !UnityZoneGenService.GeneratingZone) {
			cc.Move(endpos - startpos);
		} else {
			monster.transform.localPosition = endpos;
		}

		// for animals and monsters tilt them up on hills-- do for human players?
		if (overrides != null && overrides.FixObjectGroundAngle()) {
			FixObjectGroundAngle();
		}

		// Pressed and released keys count for one frame only, so they are cleared once this frame
		// has used them.
		if (_pressedKeys != null && _pressedKeys.Count > 0) {
			_pressedKeys.Clear();
		}
		if (_unpressedKeys != null && _unpressedKeys.Count > 0) {
			_unpressedKeys.Clear();
		}
	}
	
	float hillangle;

	GameObject innerPlayer = null;
	private float radians;
	private float adx;
	private float adz;
	private float aendx;
	private float aendz;
	private float astartx;
	private float astartz;
	private bool didHitStart;
	private bool didHitEnd;
	private float astartheight;
	private float aendheight;
	private float aheightdiff;
	private float agrounddist;
	protected virtual void FixObjectGroundAngle() {
		if (avatarLength <= 0) {
			return;
		}
		hillangle = 0;
		if (innerPlayer == null) {
			innerPlayer = GameObjectUtils.FindChild(gameObject, "RenderObject");
			if (innerPlayer == null) {
				return;
			}
		}
		oldAngles = innerPlayer.transform.eulerAngles;
		if (IsSwimming()) {
			hillangle = 0;
		} else {
			anglePos = gameObject.transform.localPosition;
			// Two points half the avatar length ahead of and behind the centre are set along its
			// facing, and the ground under each gives the pitch.
			radians = (oldAngles.y + 90) * Mathf.PI / 180;
			adx = Mathf.Cos(radians) * avatarLength / 2;
			adz = -Mathf.Sin(radians) * avatarLength / 2;
			aendx = anglePos.x + adx;
			aendz = anglePos.z + adz;
			astartx = anglePos.x - adx;
			astartz = anglePos.z - adz;
			// A mask of zero would hit nothing, so layer 1 is used by default.
			if (layerMask == 0) {
				layerMask = 1; // terrain is 'layer zero'
			}
			astartpos = new Vector3(astartx, anglePos.y + 2.0f, astartz);
			aendpos = new Vector3(aendx, anglePos.y + 2.0f, aendz);
			didHitStart = Physics.Raycast(astartpos, Vector3.down, out startHit, 10.0f, layerMask);
			didHitEnd = Physics.Raycast(aendpos, Vector3.down, out endHit, 10.0f, layerMask);
			
			astartheight = anglePos.y;
			aendheight = anglePos.y;
			if (didHitStart) {
				astartheight = startHit.point.y; // carefull with sampling terrain-- sampling may not be the same as raycast hit
			} else {
				astartheight = gs.zd.SampleHeight(astartpos.x, astartpos.y, astartpos.z);
			}
			if (didHitEnd) {
				aendheight = endHit.point.y;
			} else {
				aendheight = gs.zd.SampleHeight(aendpos.x, aendpos.y, aendpos.z);
			}
			
			// When only one ray hits, the missed end may not fall more than 0.1 below the avatar,
			// which stops a lone miss from tipping it nose-down.
			if (didHitStart || didHitEnd) {
				if (!didHitStart) {
					astartheight = Mathf.Max(anglePos.y - 0.1f, astartheight);
				}
				if (!didHitEnd) {
					aendheight = Mathf.Max(anglePos.y - 0.1f, aendheight);
				}
			}
			aheightdiff = aendheight - astartheight;
			
			agrounddist = Mathf.Sqrt(((aendx - astartx) * (aendx - astartx)) + ((aendz - astartz) * (aendz - astartz)));
			
			hillangle = Mathf.Atan2(aheightdiff, agrounddist) * 180f / Mathf.PI;
		}
		
		// The pitch change is wrapped into -180..180 and limited to maxRot degrees per frame, so
		// the body tilts toward the slope over several frames.
		float dangle = hillangle - oldAngles.x;
		while (dangle > 180) {
			dangle -= 360;
		}
		while (dangle < -180) {
			dangle += 360;
		}
		
		dangle = MathUtils.Clamp(-maxRot, dangle, maxRot); // rotate at a reasonable speed
		
		float orz = oldAngles.z;
		if (Mathf.Abs(orz) < 0.01) {
			orz = 0;
		}
		if (Mathf.Abs(dangle) < 0.01) {
			dangle = 0; // angle to not interfere
		}
		
		// The roll is always set to zero.
		innerPlayer.transform.eulerAngles = new Vector3(oldAngles.x + dangle, oldAngles.y, 0);		
	}
	
	bool goingFaster;
	bool goingSlower;

	private float AlterSpeedOnKeys(float currSpeed, int fasterKey, int slowerKey){
		// Speeds are stored negative for forward, so the value is flipped here to make the faster
		// key add, and flipped back on return.
		currSpeed = -currSpeed; // HACK: must always be forward so we negate the whole answer before returning
		var inc = SpeedIncrement();
		
		var wasKeyPressedW=false;
		var wasKeyPressedS = false;
		
		if (_pressedKeys != null) {
			wasKeyPressedW = _pressedKeys.Contains(fasterKey);
			wasKeyPressedS = _pressedKeys.Contains(slowerKey);
		}
		
		float oldSpeed;
		
		// A held key steps the speed only once; goingFaster stays set until a frame where the key
		// is not in the pressed list.
		if (wasKeyPressedW == false) {
			goingFaster = false;
		}
		else if (goingFaster == false) {
			oldSpeed = currSpeed;
			currSpeed += inc;
			goingFaster = true;
		}
		
		if (wasKeyPressedS == false) {
			goingSlower = false;
		}
		else if (goingSlower == false) {
			oldSpeed = currSpeed;
			currSpeed -= inc;
			goingSlower = true;
		}

		var currMax = GetMaxSpeed();
		var currMin = GetMinSpeed();
		
		currSpeed = MathUtils.Clamp(currMin, currSpeed, currMax);
		
		// Speeds within half an increment of zero snap to zero, e.g. with an increment of 10
		// anything from -5 to 5 becomes a full stop.
		if (Math.Abs(currSpeed) <= inc / 2) {
			currSpeed = 0;
		}

		return -currSpeed; // great care! neg and return are correct
	}
	
	protected void AIInnerUpdate(float rotateScale) {
		// With no speed set, the speed comes from the monster data, or 7 if that is also zero.
		if (MoveSpeed == 0) {
			if (go == null) {
				go = transform.gameObject;
			}
			if (comp == null && go != null) {
				comp = go.GetComponent<UnityWorldMonster>();
			}
			if (comp != null && monsterData == null) {
				monsterData = comp.DataObject;
			}
			if (monster != null && monsterData != null) {
				MoveSpeed = monsterData.MoveSpeed;
			}
			if (MoveSpeed == 0) {
				MoveSpeed = 7f;
			}
		}
		
		if (MoveToTargetAngle) {
			currAngle = transform.eulerAngles.y;
			float targetDegree = TargetAngle;
			oldAngle = currAngle;
			float speed = RotateSpeed * rotateScale;
			// Turns of 0.2 degrees or less are treated as done.
			if (Mathf.Abs(currAngle - targetDegree) > 0.2f) {
			// The target is moved by whole turns to lie within 180 degrees of the current angle,
			// so the turn always takes the shorter way round.
			while (currAngle > targetDegree + 180) {
				targetDegree += 360;
			}

			while (currAngle < targetDegree - 180) {
				targetDegree -= 360;
			}
			
			if (currAngle > targetDegree) {
				currAngle -= speed * Time.deltaTime * RotateScale(currAngle - targetDegree);
					if (currAngle <= targetDegree) {
						currAngle = targetDegree;
						MoveToTargetAngle = false;
					}
			} else if (currAngle < targetDegree) {
					currAngle += speed * Time.deltaTime * RotateScale(targetDegree - currAngle);
					if (currAngle >= targetDegree) {
						currAngle = targetDegree;
						MoveToTargetAngle = false;
					}
				}
				// The transform is only turned when the step is over 0.3 degrees; the flag can
				// still clear on a smaller final step.
				if (Mathf.Abs(oldAngle - currAngle) > 0.3f) {
					transform.Rotate (upVec, currAngle - oldAngle);
				}
			} else {
				MoveToTargetAngle = false;
			}
		}
	}
	
	protected virtual float RotateScale(float angleDiff) {
		float ret;
		float absVal = Mathf.Abs(angleDiff);
		// Turns speed up with the square root of the remaining angle past 100 degrees, e.g. 400
		// degrees left gives twice the speed, and never drop below normal speed.
		ret = Mathf.Max (1, Mathf.Max(1, Mathf.Sqrt(absVal / 100.0f)));
		return ret;
	}

	protected float MaxOtherPlayerSpeedDelta = 0.01f;
	protected float prevOtherPlayerMoveSpeed;
	
	protected GameObject go = null;
	protected UnityWorldMonster comp = null;
	protected float currAngle;
	protected float oldAngle;
	
    int layerMask = 0;
	
	private IMonster monsterData;
}
