namespace Domain.Rpg
{
	/// <summary>
	/// A monster placed in a zone: its data, the object that shows it (a scene object on the
	/// client, a StubWorldObject on the server) and the data it was generated from.
	/// </summary>
	public interface IWorldMonster
	{
		IMonster DataObject { get; set; }
		object WorldObject { get; set; }
		MonsterGenData GenData { get; set; }
		string GetName(GameState gs);
		void StartUpdates(GameState gs);
		void StopUpdates(GameState gs);
	}
}
