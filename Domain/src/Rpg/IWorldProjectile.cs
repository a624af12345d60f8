namespace Domain.Rpg
{
	/// <summary>
	/// A projectile shown in a zone; GenData says who shot what spell at whom.
	/// </summary>
	public interface IWorldProjectile : IWorldArtObject<IProjectile>
	{
		ProjectileGenData GenData { get; set; }
	}
}
