namespace Domain.Rpg
{
	/// <summary>
	/// Server side projectile: it is only kept to check the hits clients report.
	/// </summary>
	public class BaseWorldProjectile : IWorldProjectile
	{
		public IProjectile DataObject { get; set; }
		public object WorldObject { get; set; }
		public ProjectileGenData GenData { get; set; }
		public bool Updating { get; set; }

		public void StartUpdates(GameState gs)
		{
			Updating = true;
		}

		public void StopUpdates(GameState gs)
		{
			Updating = false;
		}
	}
}
