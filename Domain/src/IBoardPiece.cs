namespace Domain
{
	/// <summary>
	/// The drawing of a piece on the board, as the platform makes it.
	/// </summary>
	public interface IBoardPiece
	{
		int Id { get; set; }
		BasePiece piece { get; set; }
		bool AllowInteraction { get; set; }
		bool FadeIn { get; set; }
		bool Removing { get; set; }

		void MoveToCell(GameState gs, int x, int y);
		void Redraw(GameState gs);
		void OnRemove(GameState gs, bool instantRemove = false);
	}
}
