namespace Domain.Rpg
{
	/// <summary>
	/// Creates, finds and removes the projectiles of the current zone, keyed by projectile id.
	/// AddProjectile announces a projectile; ProjectileHitMonster reports that it hit a monster.
	/// </summary>
	public interface IProjectileService
	{
		void Create(GameState gs, FullProjectileGenData pdata);
		IWorldProjectile FindProjectile(GameState gs, string id);
		void Destroy(GameState gs, IWorldProjectile wp);
		void DestroyAllActive(GameState gs);
		Result AddProjectileComm(GameState gs, Command comm);
		Result ProjectileHitMonsterComm(GameState gs, Command comm);
	}
}
