using Domain;
using Domain.Rpg;

namespace Services.Commands
{
	/// <summary>
	/// A projectile hit a monster (Data: ProjectileHitData): the monster shown here gets the life
	/// the server worked out, and leaves the zone when it has none left. A refused hit changes
	/// nothing.
	/// </summary>
	public class ProjectileHitMonsterHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "ProjectileHitMonster";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			ProjectileHitData hit = res != null ? res.Data as ProjectileHitData : null;
			if (gs == null || gs.fact == null || hit == null || !res.Ok)
			{
				return false;
			}
			IMonsterGenService monsterService = gs.fact.GetInstance<IMonsterGenService>();
			if (monsterService == null)
			{
				return false;
			}
			IWorldMonster wm = monsterService.FindMonster(gs, hit.MonsterId);
			string name = wm != null ? wm.GetName(gs) : "It";
			string attacker = "You hit";
			if (gs.ch == null || hit.AttackerId != gs.ch.Id)
			{
				IWorldMonster attackerWm = monsterService.FindMonster(gs, hit.AttackerId);
				attacker = (attackerWm != null ? attackerWm.GetName(gs) : "Someone") + " hits";
			}
			gs.Message(attacker + " " + name + " for " + hit.Damage + ".");
			if (wm == null || wm.DataObject == null)
			{
				return true;
			}
			wm.DataObject.SetStat((int)CStatGroupEnum.Primary, (int)CPrimaryStatEnum.MaxLife, hit.MaxLife);
			wm.DataObject.SetStat((int)CStatGroupEnum.Primary, (int)CPrimaryStatEnum.Life, hit.Life);
			if (hit.Life < 1)
			{
				gs.Message(name + " dies.");
				monsterService.Destroy(gs, wm);
			}
			return true;
		}
	}
}
