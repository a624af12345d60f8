namespace Domain.Rpg
{
	/// <summary>
	/// A world and its zone list, as the world simulation works on them.
	/// </summary>
	public class FullWorld
	{
		public World world { get; set; }
		public ZoneList zones { get; set; }
	}
}
