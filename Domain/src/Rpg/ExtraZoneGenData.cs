namespace Domain.Rpg
{
	/// <summary>
	/// A zone that a game adds to a generated world outside the normal zone grid, at world
	/// position (X, Y), with its own seed offset.
	/// </summary>
	public class ExtraZoneGenData
	{
		public int ZoneId { get; set; }
		public int ZoneTypeId { get; set; }
		public int X { get; set; }
		public int Y { get; set; }
		public int ExtraSeed { get; set; }
	}
}
