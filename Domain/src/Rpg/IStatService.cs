namespace Domain.Rpg
{
	/// <summary>
	/// Works out a monster's or character's stats (maximum life and mana) from its level.
	/// </summary>
	public interface IStatService
	{
		/// <summary>
		/// With fillCurrent, current life and mana are set to the new maximums; otherwise they are
		/// only kept below them.
		/// </summary>
		void CalcStats(GameState gs, IMonster monster, bool fillCurrent);
	}
}
