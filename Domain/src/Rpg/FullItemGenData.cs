namespace Domain.Rpg
{
	/// <summary>
	/// One world item being created: its gen data, the art to load (ArtUrl) and the loaded art, the
	/// world item made from it (where the art does not carry it itself) and who to tell when done.
	/// </summary>
	public class FullItemGenData
	{
		public ItemWorldGenData Iwd { get; set; }
		public string ArtUrl { get; set; }
		public object ArtInstance { get; set; }
		public IWorldItem WorldItem { get; set; }
		public GameStateObjectDelegate Handler { get; set; }
	}
}
