namespace Domain
{
	/// <summary>
	/// One placed tile of a map: position in hundredths of a unit from the location corner and
	/// rotation in hundredths of a degree.
	/// </summary>
	public class Tile
	{
		public int Id { get; set; }
		public int TileTypeId { get; set; }
		public int X { get; set; }
		public int Y { get; set; }
		public float Rotation { get; set; }
	}
}
