/*
 * Builds the server's projectiles through the base class's steps, giving each a StubWorldObject in
 * place of drawn art. The stub is wrapped in a BaseWorldProjectile with the projectile's
 * generation data. The initial state sets rotation and speed and turns updates on through
 * WorldArtUtils.
 */
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// The server's projectiles: nothing is drawn or moved; each is kept to check the hits the
	/// clients report until its time is up.
	/// </summary>
	public class ServerProjectileService : BaseProjectileService<BaseWorldProjectile, StubWorldObject, BaseProjectile>
	{
		public override void Create(GameState gs, FullProjectileGenData pdata)
		{
			InnerCreate(gs, pdata);
		}

		protected override void LoadArtPrototype(GameState gs, FullProjectileGenData pdata)
		{
			if (pdata == null)
			{
				return;
			}
			pdata.ArtInstance = new StubWorldObject();
			AfterLoadArtPrototype(gs, pdata);
		}

		protected override void SetupWorldProjectile(GameState gs, FullProjectileGenData pdata)
		{
			if (pdata == null)
			{
				return;
			}
			BaseWorldProjectile wp = new BaseWorldProjectile();
			wp.WorldObject = pdata.ArtInstance as StubWorldObject;
			wp.GenData = pdata.Pd;
			pdata.WorldProjectile = wp;
		}

		protected override void SetInitialState(GameState gs, IWorldProjectile wp, ProjectileGenData pd)
		{
			StubWorldObject stub = wp != null ? wp.WorldObject as StubWorldObject : null;
			if (stub == null || pd == null)
			{
				return;
			}
			// Only the rotation and, when a spell is present, its speed are set; no position is
			// written here.
			stub.Rot = pd.Rot;
			if (pd.Spell != null)
			{
				stub.Speed = pd.Spell.Speed;
			}
			SetActive(gs, wp, true);
		}

		protected override void SetActive(GameState gs, IWorldProjectile wp, bool active)
		{
			WorldArtUtils.SetUpdates(gs, wp, active);
		}

		protected override void DestroyWorldObject(GameState gs, StubWorldObject art)
		{
		}

		protected override void StartCleanupProcess(GameState gs)
		{
		}
	}
}
