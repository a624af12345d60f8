namespace Domain.Rpg
{
	/// <summary>
	/// A spell shot as a projectile: its art (ArtUrl), how fast it flies (Speed, units a second),
	/// how long it flies (Duration, seconds), how much life it takes from what it hits (Damage)
	/// and how many targets it may hit (NumTargets).
	/// </summary>
	public class Spell
	{
		public const float DefaultDuration = 3f;

		public int Id { get; set; }
		public string Name { get; set; }
		public string ArtUrl { get; set; }
		public float Speed { get; set; }
		public float Duration { get; set; }
		public long Damage { get; set; }
		public int NumTargets { get; set; }

		public float GetProjectileSpeed(GameState gs, IMonster caster)
		{
			return Speed;
		}
	}
}
