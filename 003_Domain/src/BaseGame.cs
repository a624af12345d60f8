namespace Domain
{
	/// <summary>
	/// A saved board game, kept under its id (the owner's user id, or "LocalGameId" offline).
	/// </summary>
	public class BaseGame
	{
		public string Id { get; set; }
		public bool GameIsOver { get; set; }
	}
}
