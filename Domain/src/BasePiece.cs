namespace Domain
{
	/// <summary>
	/// A piece on a board game's grid, owned by a team. The board piece drawing it is kept beside
	/// it but is not saved with it.
	/// </summary>
	public class BasePiece
	{
		public int Id { get; set; }
		public int TeamId { get; set; }
		public int PieceType { get; set; }
		public int Level { get; set; }
		public int MovesRemaining { get; set; }
		public int X { get; set; }
		public int Y { get; set; }

		private IBoardPiece _boardPiece;

		public IBoardPiece GetBoardPiece()
		{
			return _boardPiece;
		}

		public void SetBoardPiece(IBoardPiece boardPiece)
		{
			_boardPiece = boardPiece;
		}
	}
}
