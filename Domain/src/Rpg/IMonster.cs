namespace Domain.Rpg
{
	/// <summary>
	/// The data side of anything that moves in a zone: monsters, animals and player characters.
	/// </summary>
	public interface IMonster
	{
		string Id { get; set; }
		string Name { get; set; }
		int MonsterTypeId { get; set; }
		int FactionId { get; set; }
		float MoveSpeed { get; set; }
		/// <summary>
		/// The value of one stat (see CStatGroupEnum); 0 when the monster does not have it.
		/// </summary>
		long GetStat(int statGroup, int statId);
		void SetStat(int statGroup, int statId, long val);
		/// <summary>
		/// Links the data back to the object that shows it in the zone.
		/// </summary>
		void SetWorldMonster(IWorldMonster wm);
	}
}
