using System;
using System.Collections.Generic;
using Domain;
using Domain.ClientServer;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Creates the monsters of a zone and keeps them by id. Creating one loads its art (type A:
	/// a scene object on the client, a StubWorldObject on the server), wraps it in a world monster
	/// (W) with monster data (M), places it, then tells the caller. Subclasses do the art work.
	/// </summary>
	public abstract class BaseMonsterGenService<W, A, M> : IMonsterGenService, IService
		where W : class, IWorldMonster
		where A : class
		where M : class, IMonster, new()
	{
		private Dictionary<string, IWorldMonster> _monsters = new Dictionary<string, IWorldMonster>();

		#region Commands

		/// <summary>
		/// Creates the monster described by comm.Data (a MonsterGenData), giving it an id when it
		/// has none. The result carries the gen data, so clients can create the same monster.
		/// </summary>
		public virtual Result AddMonsterComm(GameState gs, Command comm)
		{
			if (gs == null || comm == null)
			{
				return new Result("Missing monster data", false);
			}
			MonsterGenData md = comm.Data as MonsterGenData;
			if (md == null)
			{
				return new Result("No monster to add", false);
			}
			if (string.IsNullOrEmpty(md.Id))
			{
				md.Id = NewMonsterId();
			}
			Create(gs, md, null);
			return new Result()
			{
				Ok = true,
				Name = comm.Name,
				Data = md
			};
		}

		#endregion

		#region Monster list

		public virtual IDictionary<string, IWorldMonster> GetMonsters(GameState gs)
		{
			return _monsters;
		}

		public virtual IWorldMonster FindMonster(GameState gs, string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}
			lock (_monsters)
			{
				IWorldMonster wm;
				if (_monsters.TryGetValue(id, out wm))
				{
					return wm;
				}
			}
			return null;
		}

		/// <summary>
		/// Keys the monster by the id of its data, or of its gen data when it has no data yet.
		/// A monster with the same id is replaced.
		/// </summary>
		public virtual void AddMonster(GameState gs, IWorldMonster wm)
		{
			string id = GetMonsterId(wm);
			if (string.IsNullOrEmpty(id))
			{
				return;
			}
			lock (_monsters)
			{
				_monsters[id] = wm;
			}
		}

		public virtual void Destroy(GameState gs, IWorldMonster wm)
		{
			if (wm == null)
			{
				return;
			}
			string id = GetMonsterId(wm);
			if (!string.IsNullOrEmpty(id))
			{
				lock (_monsters)
				{
					IWorldMonster curr;
					if (_monsters.TryGetValue(id, out curr) && curr == wm)
					{
						_monsters.Remove(id);
					}
				}
			}
			SetActive(gs, wm, false);
			DestroyWorldObject(gs, wm.WorldObject as A);
			wm.WorldObject = null;
		}

		public virtual void DestroyAllActive(GameState gs)
		{
			List<IWorldMonster> all;
			lock (_monsters)
			{
				all = new List<IWorldMonster>(_monsters.Values);
			}
			foreach (IWorldMonster wm in all)
			{
				Destroy(gs, wm);
			}
		}

		protected string GetMonsterId(IWorldMonster wm)
		{
			if (wm == null)
			{
				return null;
			}
			if (wm.DataObject != null && !string.IsNullOrEmpty(wm.DataObject.Id))
			{
				return wm.DataObject.Id;
			}
			if (wm.GenData != null)
			{
				return wm.GenData.Id;
			}
			return null;
		}

		protected virtual string NewMonsterId()
		{
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// Drops monsters whose object is gone. A destroyed engine object still exists as a
		/// reference but says it equals null.
		/// </summary>
		protected virtual void OnCleanupStep(GameState gs)
		{
			lock (_monsters)
			{
				List<string> lost = new List<string>();
				foreach (KeyValuePair<string, IWorldMonster> kv in _monsters)
				{
					object obj = kv.Value != null ? kv.Value.WorldObject : null;
					if (obj == null || obj.Equals(null))
					{
						lost.Add(kv.Key);
					}
				}
				foreach (string id in lost)
				{
					_monsters.Remove(id);
				}
			}
		}

		#endregion

		#region Creation

		public abstract void Create(GameState gs, MonsterGenData md, GameStateObjectDelegate handler);

		/// <summary>
		/// A monster that already exists is moved to the new spot; otherwise its art is loaded,
		/// and AfterLoadArtInstance finishes the monster once the art is there.
		/// </summary>
		protected virtual void InnerCreate(GameState gs, MonsterGenData md, GameStateObjectDelegate handler)
		{
			if (gs == null || md == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(md.Id))
			{
				md.Id = NewMonsterId();
			}
			IWorldMonster existing = FindMonster(gs, md.Id);
			if (existing != null)
			{
				existing.GenData = md;
				UpdateWorldObject(gs, existing, new StubWorldObject()
				{
					X = md.X,
					Z = md.Z,
					Rot = md.Rot,
					StartX = md.X,
					StartZ = md.Z
				}, true);
				if (handler != null)
				{
					handler(gs, existing);
				}
				return;
			}
			FullMonsterGenData fmd = new FullMonsterGenData();
			fmd.Md = md;
			fmd.Handler = handler;
			if (gs.data != null)
			{
				fmd.Mtype = gs.data.Get<MonsterType>(md.MonsterTypeId);
			}
			LoadArtInstance(gs, fmd);
		}

		protected virtual void AfterLoadArtInstance(GameState gs, FullMonsterGenData fmd)
		{
			if (gs == null || fmd == null || fmd.Md == null || fmd.ArtInstance == null)
			{
				return;
			}
			SetupWorldMonster(gs, fmd);
			IWorldMonster wm = fmd.Wm;
			if (wm == null)
			{
				return;
			}
			if (wm.GenData == null)
			{
				wm.GenData = fmd.Md;
			}
			if (wm.DataObject == null)
			{
				wm.DataObject = CreateMonsterData(gs, fmd);
			}
			wm.DataObject.SetWorldMonster(wm);
			AddMonster(gs, wm);
			SetInitialState(gs, wm, fmd.Md.X, fmd.Md.Z, fmd.Md.Rot);
			StartCleanupProcess(gs);
			if (fmd.Handler != null)
			{
				fmd.Handler(gs, wm);
			}
		}

		protected virtual M CreateMonsterData(GameState gs, FullMonsterGenData fmd)
		{
			M mon = new M();
			mon.Id = fmd.Md.Id;
			mon.MonsterTypeId = fmd.Md.MonsterTypeId;
			if (fmd.Mtype != null)
			{
				mon.Name = fmd.Mtype.Name;
			}
			// A new monster starts with the full life and mana of its level.
			BaseMonster bm = mon as BaseMonster;
			if (bm != null)
			{
				bm.Level = fmd.Md.Level;
			}
			IStatService statService = gs.fact != null ? gs.fact.GetInstance<IStatService>() : null;
			if (statService != null)
			{
				statService.CalcStats(gs, mon, true);
			}
			return mon;
		}

		#endregion

		#region Art and placement (done by subclasses)

		protected abstract void LoadArtInstance(GameState gs, FullMonsterGenData fmd);

		protected abstract void SetupWorldMonster(GameState gs, FullMonsterGenData fmd);

		protected abstract void SetInitialState(GameState gs, IWorldMonster wm, float x, float y, float rotDegrees);

		protected abstract void SetActive(GameState gs, IWorldMonster wm, bool active);

		protected abstract void DestroyWorldObject(GameState gs, A art);

		protected abstract void StartCleanupProcess(GameState gs);

		public abstract void FinalizeMonster(GameState gs, IWorldMonster comp);

		public abstract void FinalizeAvatar(GameState gs, IWorldMonster comp);

		public abstract void UpdateWorldObject(GameState gs, IWorldMonster wm, StubWorldObject sw, bool forceMove = false);

		public abstract void ForcePlaceMonsters(GameState gs, IRoom room);

		public abstract void CullVisibilityNear(GameState gs, float x, float z, float maxDistance = 100.0f, int maxChanges = 20);

		/// <summary>
		/// Gives the rider's avatar the look of the creature in the gen data; only games whose
		/// players ride their creatures do this, so there is none here.
		/// </summary>
		public virtual object ReplaceAvatar(GameState gs, MonsterGenData mgd)
		{
			return null;
		}

		#endregion
	}
}
