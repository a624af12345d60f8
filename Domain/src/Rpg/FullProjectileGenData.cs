namespace Domain.Rpg
{
	/// <summary>
	/// One projectile being created: its gen data, the art to load (ArtUrl, the spell's when
	/// empty), the loaded art and the world projectile made from it (where the art does not carry
	/// it itself).
	/// </summary>
	public class FullProjectileGenData
	{
		public ProjectileGenData Pd { get; set; }
		public string ArtUrl { get; set; }
		public object ArtInstance { get; set; }
		public IWorldProjectile WorldProjectile { get; set; }
	}
}
