using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// A player-made layout of tiles (fences, rocks, trees...) placed relative to a location.
	/// </summary>
	public class Map
	{
		public string Id { get; set; }
		public List<Tile> Tiles { get; set; }

		public Map()
		{
			Tiles = new List<Tile>();
		}
	}
}
