/*
 * Projectile record holding attacker, delete time, targets left and the ids already hit, which
 * start as an empty list.
 */
using System;
using System.Collections.Generic;

namespace Domain.Rpg
{
	public class BaseProjectile : IProjectile
	{
		public string Id { get; set; }
		public IWorldMonster Attacker { get; set; }
		public DateTime DeleteTime { get; set; }
		public int NumTargetsLeft { get; set; }
		public List<string> TargetsHit { get; set; }

		public BaseProjectile()
		{
			TargetsHit = new List<string>();
		}
	}
}
