namespace Domain.Rpg
{
	/// <summary>
	/// A kind of grass or small plant drawn as terrain detail.
	/// </summary>
	public class PlantType : IIndexedGameItem
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string ArtUrl { get; set; }
	}
}
