using System;

namespace Domain.Rpg
{
	/// <summary>
	/// The short form of a world listed in the game data; the full World carries the same fields.
	/// </summary>
	public class WorldStub
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public int Seed { get; set; }
		public int TerrainBlockCount { get; set; }
	}
}
