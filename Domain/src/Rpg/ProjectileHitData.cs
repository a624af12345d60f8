namespace Domain.Rpg
{
	/// <summary>
	/// A projectile hit: the damage done and the monster's life (current and maximum) after it.
	/// </summary>
	public class ProjectileHitData
	{
		public string ProjectileId { get; set; }
		public string AttackerId { get; set; }
		public string MonsterId { get; set; }
		public long Damage { get; set; }
		public long Life { get; set; }
		public long MaxLife { get; set; }
	}
}
