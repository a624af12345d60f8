namespace Domain.Rpg
{
	/// <summary>
	/// A projectile shot: its id, the spell, the attacker and its target (empty for none), and the
	/// heading (Rot, degrees) it flies in when there is no target.
	/// </summary>
	public class ProjectileGenData
	{
		public string Id { get; set; }
		public string AttackerId { get; set; }
		public string TargetId { get; set; }
		public float Rot { get; set; }
		public Spell Spell { get; set; }
	}
}
