namespace Domain.Combinat
{
	/// <summary>
	/// A team of the board game: played by the computer when AIPlayer is set. NextPieces are the
	/// team's pieces waiting to be put on the board, in order; they stand off the board.
	/// </summary>
	public class CombinatTeam : BaseTeam
	{
		public bool AIPlayer { get; set; }
		public CombinatPiece[] NextPieces { get; set; }

		public CombinatTeam()
		{
			NextPieces = new CombinatPiece[0];
		}
	}
}
