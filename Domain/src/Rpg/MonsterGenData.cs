namespace Domain.Rpg
{
	/// <summary>
	/// What to spawn and where: the monster type and level, the zone type it belongs to, its seed
	/// and its position (X, Z) and heading (Rot, degrees). Id names the monster once it exists.
	/// </summary>
	public class MonsterGenData
	{
		public string Id { get; set; }
		public int MonsterTypeId { get; set; }
		public int Level { get; set; }
		public int ZoneTypeId { get; set; }
		public int Seed { get; set; }
		public float X { get; set; }
		public float Z { get; set; }
		public float Rot { get; set; }
	}
}
