namespace Domain
{
	/// <summary>
	/// One side of a board game: the user playing it (empty for the computer), its name, the skin
	/// its pieces are drawn with, and the moves it has left in its turn.
	/// </summary>
	public class BaseTeam
	{
		public int Id { get; set; }
		public string UserId { get; set; }
		public string Name { get; set; }
		public int SkinId { get; set; }
		public int MovesRemaining { get; set; }
	}
}
