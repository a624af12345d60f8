namespace Domain.Rpg
{
	/// <summary>
	/// Fills a zone with its monsters when its room first loads.
	/// </summary>
	public interface IAddMonsterService
	{
		MonsterGenData CreateMonsterGenData();
		void AddSpecificMonsters(GameState gs, World world, Zone zone, string charid);
	}
}
