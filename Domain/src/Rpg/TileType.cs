namespace Domain.Rpg
{
	/// <summary>
	/// Something a player can place on a map: it stands for the game item EntityKey of entity type
	/// EntityTypeId (16 tree, 19 rock, 20 bridge, 22 fence).
	/// </summary>
	public class TileType
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string ArtUrl { get; set; }
		public int EntityTypeId { get; set; }
		public int EntityKey { get; set; }
	}
}
