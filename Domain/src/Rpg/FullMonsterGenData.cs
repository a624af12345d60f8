namespace Domain.Rpg
{
	/// <summary>
	/// One monster being created: its gen data and type, the loaded art, the world monster made
	/// from it and who to tell when it is done.
	/// </summary>
	public class FullMonsterGenData
	{
		public MonsterGenData Md { get; set; }
		public MonsterType Mtype { get; set; }
		public object ArtInstance { get; set; }
		public IWorldMonster Wm { get; set; }
		public GameStateObjectDelegate Handler { get; set; }
	}
}
