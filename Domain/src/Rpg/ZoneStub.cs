namespace Domain.Rpg
{
	/// <summary>
	/// A zone as the world lists it: its id, name and bounds in world heightmap cells.
	/// </summary>
	public class ZoneStub
	{
		public int ZoneId { get; set; }
		public string Name { get; set; }
		public int XMin { get; set; }
		public int YMin { get; set; }
		public int XMax { get; set; }
		public int YMax { get; set; }
	}
}
