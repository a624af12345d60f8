/*
 * Sets a monster's maximum life and mana from its level. CalcStats works out the level and passes
 * each stat group to SetMaximum, which writes the new maximum and then fills or caps the current
 * value.
 */
using System;
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Maximum life and mana grow with level: the starting amounts at level 1, plus a fixed amount
	/// for each level above it.
	/// </summary>
	public class StatService : IStatService, IService
	{
		public const long LifePerLevel = 10;
		public const long ManaPerLevel = 5;

		public virtual void CalcStats(GameState gs, IMonster monster, bool fillCurrent)
		{
			if (monster == null)
			{
				return;
			}
			int level = 1;
			Character ch = monster as Character;
			if (ch != null)
			{
				level = ch.Level;
			}
			BaseMonster mon = monster as BaseMonster;
			if (mon != null)
			{
				level = mon.Level;
			}
			// A level of 0 or below counts as 1. For example, level 3 gives StartLife + 20 life
			// and StartMana + 10 mana.
			level = Math.Max(1, level);
			SetMaximum(monster, (int)CStatGroupEnum.Primary, MonsterStat.StartLife + LifePerLevel * (level - 1), fillCurrent);
			SetMaximum(monster, (int)CStatGroupEnum.Mana, MonsterStat.StartMana + ManaPerLevel * (level - 1), fillCurrent);
		}

		private void SetMaximum(IMonster monster, int group, long max, bool fillCurrent)
		{
			monster.SetStat(group, (int)CPrimaryStatEnum.MaxLife, max);
			long curr = monster.GetStat(group, (int)CPrimaryStatEnum.Life);
			// The current value is lowered to a shrunk maximum even when fillCurrent is false.
			if (fillCurrent || curr > max)
			{
				monster.SetStat(group, (int)CPrimaryStatEnum.Life, max);
			}
		}
	}
}
