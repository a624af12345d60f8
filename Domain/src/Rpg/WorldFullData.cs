namespace Domain.Rpg
{
	/// <summary>
	/// The answer to LoadFullWorld: the world with all its zones.
	/// </summary>
	public class WorldFullData
	{
		public World WorldData { get; set; }
		public ZoneList Zones { get; set; }
	}
}
