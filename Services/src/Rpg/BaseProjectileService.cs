using System;
using System.Collections.Generic;
using Common;
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Creates the projectiles of the current zone and keeps them by id until they have hit all
	/// they may hit or their time is up. Creating one loads its art (type A: a scene object on the
	/// client, a StubWorldObject on the server), makes the world projectile (W) with projectile data
	/// (P) and sends it off. Subclasses do the art work. The commands let a player announce its own
	/// projectiles (AddProjectile) and report hits (ProjectileHitMonster), which take life from the
	/// monster hit.
	/// </summary>
	public abstract class BaseProjectileService<W, A, P> : IProjectileService, IService
		where W : class, IWorldProjectile
		where A : class
		where P : class, IProjectile, new()
	{
		/// <summary>
		/// The art of spells that name none: an empty object.
		/// </summary>
		public const string DefaultArtUrl = "blank";

		private Dictionary<string, IWorldProjectile> _projectiles = new Dictionary<string, IWorldProjectile>();

		#region Commands

		/// <summary>
		/// The player's own projectile (comm.Data, a ProjectileGenData of a spell in the game data)
		/// starts flying here too, so its hits can be checked. The result carries it for the other
		/// players.
		/// </summary>
		public virtual Result AddProjectileComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			ProjectileGenData pd = comm.Data as ProjectileGenData;
			if (pd == null || string.IsNullOrEmpty(pd.Id))
			{
				return new Result("No projectile to add", false);
			}
			if (pd.AttackerId != gs.ch.Id)
			{
				return new Result("Only your own projectiles can be added", false);
			}
			Spell spell = pd.Spell != null && gs.data != null ? gs.data.Get<Spell>(pd.Spell.Id) : null;
			if (spell == null)
			{
				return new Result("Unknown spell", false);
			}
			pd.Spell = spell;
			OnCleanupStep(gs);
			Create(gs, new FullProjectileGenData() { Pd = pd });
			return new Result() { Ok = true, Data = pd };
		}

		/// <summary>
		/// The projectile (projectileid) hit the monster (monsterid): the monster loses the spell's
		/// damage in life. A projectile hits each monster once, never its own attacker or one of the
		/// attacker's faction or type, and no more monsters than its spell allows; then it is gone.
		/// A monster brought to 0 life dies and drops its loot.
		/// </summary>
		public virtual Result ProjectileHitMonsterComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			string projectileId = comm.GetVar("projectileid");
			string monsterId = comm.GetVar("monsterid");
			IWorldProjectile wp = FindProjectile(gs, projectileId);
			if (wp == null || wp.DataObject == null || wp.GenData == null)
			{
				return new Result("That projectile is gone", false);
			}
			IProjectile proj = wp.DataObject;
			if (proj.DeleteTime < DateTime.UtcNow)
			{
				Destroy(gs, wp);
				return new Result("That projectile is gone", false);
			}
			if (proj.NumTargetsLeft < 1 || proj.TargetsHit.Contains(monsterId))
			{
				return new Result("That projectile can't hit it", false);
			}
			IMonsterGenService monsterService = gs.fact.GetInstance<IMonsterGenService>();
			IWorldMonster wm = monsterService != null ? monsterService.FindMonster(gs, monsterId) : null;
			if (wm == null || wm.DataObject == null)
			{
				return new Result("No such monster", false);
			}
			IMonster mob = wm.DataObject;
			long life = mob.GetStat((int)CStatGroupEnum.Primary, (int)CPrimaryStatEnum.Life);
			if (life < 1)
			{
				return new Result(wm.GetName(gs) + " is already dead", false);
			}
			IMonster attacker = proj.Attacker != null ? proj.Attacker.DataObject : null;
			if (attacker == null && wp.GenData.AttackerId == gs.ch.Id)
			{
				attacker = gs.ch as IMonster;
			}
			if (wp.GenData.AttackerId == mob.Id ||
				(attacker != null && attacker.FactionId > 0 && attacker.FactionId == mob.FactionId) ||
				(attacker != null && attacker.MonsterTypeId > 0 && attacker.MonsterTypeId == mob.MonsterTypeId))
			{
				return new Result("That projectile can't hit it", false);
			}

			long damage = wp.GenData.Spell != null ? Math.Max(1, wp.GenData.Spell.Damage) : 1;
			long newLife = Math.Max(0, life - damage);
			mob.SetStat((int)CStatGroupEnum.Primary, (int)CPrimaryStatEnum.Life, newLife);
			proj.TargetsHit.Add(monsterId);
			proj.NumTargetsLeft--;
			if (proj.NumTargetsLeft < 1)
			{
				Destroy(gs, wp);
			}

			ProjectileHitData hit = new ProjectileHitData()
			{
				ProjectileId = projectileId,
				AttackerId = wp.GenData.AttackerId,
				MonsterId = monsterId,
				Damage = damage,
				Life = newLife,
				MaxLife = mob.GetStat((int)CStatGroupEnum.Primary, (int)CPrimaryStatEnum.MaxLife),
			};
			string msg = wm.GetName(gs) + " takes " + damage + " damage";
			if (newLife < 1)
			{
				msg = wm.GetName(gs) + " dies";
				OnMonsterKilled(gs, wm);
			}
			return new Result() { Ok = true, Msg = msg, Data = hit };
		}

		/// <summary>
		/// The dead monster leaves the zone and drops an item of its type's loot where it died; the
		/// AddWorldItem result tells the players.
		/// </summary>
		protected virtual void OnMonsterKilled(GameState gs, IWorldMonster wm)
		{
			IMonsterGenService monsterService = gs.fact.GetInstance<IMonsterGenService>();
			float x = wm.GenData != null ? wm.GenData.X : 0;
			float z = wm.GenData != null ? wm.GenData.Z : 0;
			StubWorldObject stub = wm.WorldObject as StubWorldObject;
			if (stub != null)
			{
				x = stub.X;
				z = stub.Z;
			}
			MonsterType mtype = gs.data != null ? gs.data.Get<MonsterType>(wm.DataObject.MonsterTypeId) : null;
			monsterService.Destroy(gs, wm);

			ItemType loot = mtype != null && mtype.LootItemTypeId > 0 ? gs.data.Get<ItemType>(mtype.LootItemTypeId) : null;
			IItemGenService itemService = gs.fact.GetInstance<IItemGenService>();
			if (loot == null || itemService == null)
			{
				return;
			}
			ItemWorldGenData iwd = new ItemWorldGenData()
			{
				Item = Item.Create(loot, HashUtils.NewGuid(), 1),
				X = x,
				Z = z,
			};
			itemService.CreateWorldItem(gs, iwd, null);
			gs.rs.AddResult(new Result() { Ok = true, Name = "AddWorldItem", Data = iwd });
		}

		#endregion

		#region Projectile list

		public virtual IWorldProjectile FindProjectile(GameState gs, string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}
			lock (_projectiles)
			{
				IWorldProjectile wp;
				if (_projectiles.TryGetValue(id, out wp))
				{
					return wp;
				}
			}
			return null;
		}

		public virtual void Destroy(GameState gs, IWorldProjectile wp)
		{
			if (wp == null)
			{
				return;
			}
			string id = wp.GenData != null ? wp.GenData.Id : null;
			if (!string.IsNullOrEmpty(id))
			{
				lock (_projectiles)
				{
					IWorldProjectile curr;
					if (_projectiles.TryGetValue(id, out curr) && curr == wp)
					{
						_projectiles.Remove(id);
					}
				}
			}
			SetActive(gs, wp, false);
			DestroyWorldObject(gs, wp.WorldObject as A);
			wp.WorldObject = null;
		}

		public virtual void DestroyAllActive(GameState gs)
		{
			List<IWorldProjectile> all;
			lock (_projectiles)
			{
				all = new List<IWorldProjectile>(_projectiles.Values);
			}
			foreach (IWorldProjectile wp in all)
			{
				Destroy(gs, wp);
			}
		}

		/// <summary>
		/// Removes the projectiles whose time is up or whose art is gone.
		/// </summary>
		protected virtual void OnCleanupStep(GameState gs)
		{
			List<IWorldProjectile> done = new List<IWorldProjectile>();
			DateTime now = DateTime.UtcNow;
			lock (_projectiles)
			{
				foreach (IWorldProjectile wp in _projectiles.Values)
				{
					if (wp == null || WorldArtUtils.IsGone(wp.WorldObject) || wp.DataObject == null || wp.DataObject.DeleteTime < now)
					{
						done.Add(wp);
					}
				}
			}
			foreach (IWorldProjectile wp in done)
			{
				if (wp != null)
				{
					Destroy(gs, wp);
				}
			}
		}

		#endregion

		#region Creation

		public abstract void Create(GameState gs, FullProjectileGenData pdata);

		/// <summary>
		/// Loads the art of a projectile not yet flying (the spell's when none is given);
		/// AfterLoadArtPrototype sends it off.
		/// </summary>
		protected virtual void InnerCreate(GameState gs, FullProjectileGenData pdata)
		{
			if (gs == null || pdata == null || pdata.Pd == null || string.IsNullOrEmpty(pdata.Pd.Id))
			{
				return;
			}
			if (FindProjectile(gs, pdata.Pd.Id) != null)
			{
				return;
			}
			if (string.IsNullOrEmpty(pdata.ArtUrl) && pdata.Pd.Spell != null)
			{
				pdata.ArtUrl = pdata.Pd.Spell.ArtUrl;
			}
			if (string.IsNullOrEmpty(pdata.ArtUrl))
			{
				pdata.ArtUrl = DefaultArtUrl;
			}
			LoadArtPrototype(gs, pdata);
		}

		protected virtual void AfterLoadArtPrototype(GameState gs, FullProjectileGenData pdata)
		{
			if (gs == null || pdata == null || pdata.Pd == null || pdata.ArtInstance == null)
			{
				return;
			}
			SetupWorldProjectile(gs, pdata);
			W wp = FindWorldProjectile(gs, pdata);
			if (wp == null)
			{
				return;
			}
			wp.GenData = pdata.Pd;
			wp.DataObject = CreateProjectileData(gs, pdata.Pd);
			lock (_projectiles)
			{
				_projectiles[pdata.Pd.Id] = wp;
			}
			SetInitialState(gs, wp, pdata.Pd);
			StartCleanupProcess(gs);
		}

		/// <summary>
		/// The data of a new projectile: its attacker as found in the zone, the time it goes away
		/// and the number of targets its spell may hit (at least one).
		/// </summary>
		protected virtual P CreateProjectileData(GameState gs, ProjectileGenData pd)
		{
			P proj = new P();
			proj.Id = pd.Id;
			IMonsterGenService monsterService = gs.fact != null ? gs.fact.GetInstance<IMonsterGenService>() : null;
			proj.Attacker = monsterService != null ? monsterService.FindMonster(gs, pd.AttackerId) : null;
			float duration = pd.Spell != null && pd.Spell.Duration > 0 ? pd.Spell.Duration : Spell.DefaultDuration;
			proj.DeleteTime = DateTime.UtcNow.AddSeconds(duration);
			proj.NumTargetsLeft = pd.Spell != null ? Math.Max(1, pd.Spell.NumTargets) : 1;
			return proj;
		}

		/// <summary>
		/// The world projectile SetupWorldProjectile made: the one it put in the gen data, else the
		/// one the art carries as a component.
		/// </summary>
		protected virtual W FindWorldProjectile(GameState gs, FullProjectileGenData pdata)
		{
			W wp = pdata.WorldProjectile as W;
			if (wp != null)
			{
				return wp;
			}
			return WorldArtUtils.GetComponent<W>(pdata.ArtInstance);
		}

		#endregion

		#region Art and placement (done by subclasses)

		protected abstract void LoadArtPrototype(GameState gs, FullProjectileGenData pdata);

		protected abstract void SetupWorldProjectile(GameState gs, FullProjectileGenData pdata);

		protected abstract void SetInitialState(GameState gs, IWorldProjectile wp, ProjectileGenData pd);

		protected abstract void SetActive(GameState gs, IWorldProjectile wp, bool active);

		protected abstract void DestroyWorldObject(GameState gs, A art);

		protected abstract void StartCleanupProcess(GameState gs);

		#endregion
	}
}
