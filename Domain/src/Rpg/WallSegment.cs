namespace Domain.Rpg
{
	/// <summary>
	/// A wall inside a zone from (SX,SY) to (EX,EY), given as fractions of the zone size.
	/// </summary>
	public class WallSegment
	{
		public float SX { get; set; }
		public float SY { get; set; }
		public float EX { get; set; }
		public float EY { get; set; }
	}
}
