/*
 * Creates, pools and moves spell projectiles as Unity GameObjects on top of BaseProjectileService.
 * Create starts a coroutine that builds the projectile and, for the local attacker, reports it to
 * the server. Art is either an empty GameObject or loaded through the art service, and
 * AfterLoadArtPrototype then continues the base flow. SetupWorldProjectile gives the art a trigger
 * collider, a CharacterController and a UnityWorldProjectile, and SetInitialState places it in
 * front of the attacker and aims it. SetActive moves objects between ProjectileRoot while live and
 * ProjectilePool while parked, and one coroutine calls OnCleanupStep every 0.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Services;
using Services.Rpg;
using UnityEngine;

public class UnityProjectileService : BaseProjectileService<UnityWorldProjectile, GameObject, BaseProjectile>
{
	public static bool UseKinematicProjectiles = true;
	/// <summary>
	/// Cached ProjectilePool object; it is looked up again on each deactivation until one is found.
	/// </summary>
	GameObject pool;

	public UnityProjectileService()
	{
		
	}

	/// <summary>
	/// Set once the cleanup coroutine has started, so the loop is not started twice.
	/// </summary>
	bool _startedCleanup = false;

	public override void Create(GameState gs, FullProjectileGenData pdata)
	{
		if (pdata == null || pdata.Pd == null || string.IsNullOrEmpty(pdata.Pd.Id))
		{
			return;
		}
		// A projectile whose Id is already known is ignored, so creating the same Id again has no
		// effect.
		if (FindProjectile(gs, pdata.Pd.Id) != null)
		{
			return;
		}
		var ugs = gs as UnityGameState;
		if (ugs == null)
		{
			return;
		}
		// A UnityGameState is needed to host the coroutine; with any other GameState nothing is
		// created.
		ugs.StartCoroutine(MiddleCreate(gs, pdata));
	}

	protected IEnumerator MiddleCreate(GameState gs, FullProjectileGenData pdata)
	{
		if (pdata != null && pdata.Pd != null)
		{
			InnerCreate(gs, pdata);
			// Only the client whose character is the attacker sends AddProjectile, so projectiles
			// built from other players' data are not sent back.
			if (gs !=  null && gs.ch != null && gs.ch.Id == pdata.Pd.AttackerId)
			{
				var comm = new Command();
				comm.Name = "AddProjectile";
				comm.Data = pdata.Pd;
				RealtimeClient.SendCommand(comm);
			}
		}
		// The coroutine never waits, so all of its work runs inside the StartCoroutine call.
		yield break; 
	}

	protected override void SetupWorldProjectile(GameState gs, FullProjectileGenData pdata)
	{
		if (gs == null || pdata == null || pdata.ArtInstance == null)
			return;
		var anProjectile = pdata.ArtInstance as GameObject;
		if (anProjectile == null)
			return;
		var collider = anProjectile.GetComponent<Collider>();
		if (collider == null)
		{
			collider = anProjectile.AddComponent<SphereCollider>();
		}
		collider.isTrigger = true;
		var cc = anProjectile.GetComponent<CharacterController>();
		if (cc == null)
		{
			cc = anProjectile.AddComponent<CharacterController>();
		}
		anProjectile.layer = LayerMask.NameToLayer("ProjectileLayer");
		var proj = anProjectile.GetComponent<UnityWorldProjectile>();
		if (proj == null)
		{
			proj = anProjectile.AddComponent<UnityWorldProjectile>();
			// The collider is enlarged only when the component is first added, so a reused pooled
			// object is not enlarged again.
			TriggerUtils.IncreaseColliderSize(cc, 4);
		}
		proj.WorldObject = anProjectile;
		proj.GenData = pdata.Pd;
	}

	public override void DestroyAllActive(GameState gs)
	{
		base.DestroyAllActive(gs);
		var rtgo = GameObjectUtils.FindSingleton("ProjectileRoot");
		GameObjectUtils.DestroyAllChildren(rtgo);
	}

	protected override void LoadArtPrototype(GameState gs, FullProjectileGenData pdata)
	{
		if (pdata == null || string.IsNullOrEmpty(pdata.ArtUrl))
		{
			return;
		}
		// Blank or none, in any case, gives an empty GameObject and continues at once without a
		// download.
		if (pdata.ArtUrl.ToLower() == "blank" || pdata.ArtUrl.ToLower() == "none")
		{
			pdata.ArtInstance = new GameObject();
			AfterLoadArtPrototype(gs, pdata);
		}
		else
		{
			var artService = gs.fact.GetInstance<IArtService>();
			// Loading is asynchronous; pdata travels as the callback data so OnDownloadProjectile
			// can finish the same request.
			artService.Load(gs, "spelleffectprefabs", pdata.ArtUrl, OnDownloadProjectile, pdata);
		}
	}

	protected void OnDownloadProjectile(GameState gs, string url, object obj, object data = null)
	{
		var go = obj as GameObject;
		var pdata = data as FullProjectileGenData;
		if (go == null || pdata == null)
		{
			return;
		}
		pdata.ArtInstance = go;
		AfterLoadArtPrototype(gs, pdata);
	}

	protected override void SetActive(GameState gsIn, IWorldProjectile wp, bool active)
	{
		if (wp == null)
			return;
		var art = wp.WorldObject as GameObject;
		if (art == null)
			return;
		if (active)
		{
			var rt = GameObjectUtils.FindSingleton("ProjectileRoot");
			if(rt != null)
			{
				art.transform.parent = rt.transform;
			}
			art.SetActive(true);
			wp.StartUpdates(gsIn);
		}
		else
		{
			// Updates stop before the object is disabled and parked; without a pool the object is
			// destroyed instead.
			wp.StopUpdates(gsIn);
			art.transform.localPosition = Vector3.zero;
			art.SetActive(false);
			if (pool == null)
			{
				pool = GameObjectUtils.FindSingleton("ProjectilePool");
			}
			if (pool != null)
			{
				art.transform.parent = pool.transform;
			}
			else
			{
				UnityEngine.Object.Destroy(art);
			}
		}
	}

	protected override void DestroyWorldObject(GameState gs, GameObject art)
	{
		if (art == null)
			return;
		// Destroy takes effect later in the frame, so detaching first removes the object from its
		// parent's children at once.
		art.transform.parent = null;
		UnityEngine.Object.Destroy(art);
	}

	protected override void StartCleanupProcess(GameState gs)
	{
		if (_startedCleanup)
		{
			return;
		}
		var ugs = gs as UnityGameState;
		if (ugs != null)
		{
			ugs.StartCoroutine(InnerCleanupProcess(gs));
			_startedCleanup = true;
		}
	}

	private IEnumerator InnerCleanupProcess(GameState gs)
	{
		// Runs until the hosting component stops its coroutines or is destroyed.
		while (true)
		{
			yield return new WaitForSeconds(0.2f);
			OnCleanupStep(gs);
		}
	}

	protected override void SetInitialState(GameState gs, IWorldProjectile wp, ProjectileGenData pd)
	{
		if (gs == null || gs.fact == null || wp == null || pd == null)
		{
			return;
		}
		var mon = gs.fact.GetInstance<IMonsterGenService>();
		var attacker = mon.FindMonster(gs, pd.AttackerId);
		if (attacker == null)
		{
			return;
		}
		var target = mon.FindMonster(gs, pd.TargetId);
		GameObject tobj = null;
		if (target != null)
		{
			tobj = target.WorldObject as GameObject;
		}
		var spell = pd.Spell;
		if (spell == null)
		{
			return;
		}
		var speed = spell.GetProjectileSpeed(gs, attacker.DataObject);
		if (attacker == null)
		{
			return;
		}
		var wobj = attacker.WorldObject as GameObject;
		if (wobj == null)
		{
			return;
		}
		float elevation;
		// Example: an attacker with a y scale of 2 gives an elevation of 0.8, so the spawn point
		// is 0.8 above it and the projectile's Elevation is 1.6.
		elevation = wobj.transform.localScale.y * 0.4f;
		var apos = wobj.transform.position + new Vector3(0, elevation, 0);
		var arot = wobj.transform.rotation * Vector3.forward;
		var dist = 1f;
		// The spawn point is pushed one unit along the attacker's facing in the horizontal plane;
		// its height is unchanged.
		apos = new Vector3(apos.x + arot.x * dist, apos.y, apos.z + arot.z * dist);
		float targ;
		// pd.Rot is kept when there is no target object.
		targ = pd.Rot;
		if (tobj != null)
		{
			var trot = tobj.transform.localPosition;
			{
				var x = trot.x - apos.x;
				var z = trot.z - apos.z;
				// 57.2957795 converts radians to degrees; a target straight along +x gives atan2 =
				// 90 and a heading of 0, and one straight along +z gives -90.
				var rot = (float)(57.2957795f * Mathf.Atan2(x, z) - 90);
				targ = rot;
			}
		}
		var rots = new Vector3(0, targ, 0);
		var art = wp.WorldObject as GameObject;
		if (art == null)
		{
			return;
		}
		// Activating first parents the art under ProjectileRoot and starts its updates before it
		// is positioned.
		SetActive(gs, wp, true);
		var pos = apos;
		GameObjectUtils.IgnoreCollisions(wobj, art);
		art.transform.position = pos;
		// The move direction is the attacker's facing, not the direction to the target; the target
		// heading only sets Rot.
		Vector3 arrowSmall = new Vector3(arot.x, arot.y, arot.z);
		arrowSmall.Normalize();
		var proj = wp as UnityWorldProjectile;
		if (proj != null)
		{
			proj.MoveDir = arrowSmall;
			proj.Speed = speed;
			proj.Rot = rots.y;
			// Speed is kept at 0.001 or more, so a spell reporting zero or negative speed still
			// gets a positive value.
			if (proj.Speed < 0.001f)
			{
				proj.Speed = 0.001f;
			}
			proj.Elevation = elevation * 2;
		}
	}
}
