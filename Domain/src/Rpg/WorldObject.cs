namespace Domain.Rpg
{
	/// <summary>
	/// Something placed at a spot of the world map, such as a location.
	/// </summary>
	public class WorldObject
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
