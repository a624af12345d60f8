using System;
using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// The data of a projectile in flight: who shot it, when it goes away, how many more targets it
	/// may hit and which it has hit.
	/// </summary>
	public interface IProjectile
	{
		string Id { get; set; }
		IWorldMonster Attacker { get; set; }
		DateTime DeleteTime { get; set; }
		int NumTargetsLeft { get; set; }
		List<string> TargetsHit { get; set; }
	}
}
