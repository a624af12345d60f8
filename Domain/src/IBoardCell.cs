namespace Domain
{
	/// <summary>
	/// The drawing of one cell of the board, as the platform makes it.
	/// </summary>
	public interface IBoardCell
	{
		int X { get; set; }
		int Y { get; set; }
		int CellType { get; set; }

		void RemoveMeFromScene(GameState gs);
	}
}
