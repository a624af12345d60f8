namespace Domain
{
	/// <summary>
	/// A player named in a game request, with the skin chosen for the game (0 until chosen).
	/// </summary>
	public class GameRequestPlayer
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public int SkinId { get; set; }
	}
}
