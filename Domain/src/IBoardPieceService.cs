namespace Domain
{
	/// <summary>
	/// Draws the pieces of the board game on screen.
	/// </summary>
	public interface IBoardPieceService
	{
		void ShowPieces(GameState gs, bool removeCurrentPieces = true);
		IBoardPiece AddPiece(GameState gs, BasePiece piece, bool fadeIn = true);
		void ShowPotentialDamage(GameState gs, BasePiece piece, float amount);
	}
}
