using System.Collections.Generic;

namespace Domain.Combinat
{
	/// <summary>
	/// A game of Combinat: the pieces on the board, the moves of the last round kept for replays,
	/// and the counters that number new pieces and moves.
	/// </summary>
	public class CombinatGame : BaseGame
	{
		public List<CombinatPiece> Pieces { get; set; }
		public List<GameMove> Moves { get; set; }
		public int LastPieceId { get; set; }
		public int LastMoveNum { get; set; }

		public CombinatGame()
		{
			Pieces = new List<CombinatPiece>();
			Moves = new List<GameMove>();
		}

		/// <summary>
		/// The piece with this id on the board or waiting in a team's next pieces; null when none.
		/// </summary>
		public BasePiece GetPieceById(int id)
		{
			foreach (CombinatPiece piece in Pieces)
			{
				if (piece != null && piece.Id == id)
				{
					return piece;
				}
			}
			if (Teams != null)
			{
				foreach (BaseTeam team in Teams)
				{
					CombinatTeam ct = team as CombinatTeam;
					if (ct == null || ct.NextPieces == null)
					{
						continue;
					}
					foreach (CombinatPiece piece in ct.NextPieces)
					{
						if (piece != null && piece.Id == id)
						{
							return piece;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The piece standing on the cell; null when the cell is empty.
		/// </summary>
		public CombinatPiece GetPieceAt(int x, int y)
		{
			foreach (CombinatPiece piece in Pieces)
			{
				if (piece != null && piece.X == x && piece.Y == y)
				{
					return piece;
				}
			}
			return null;
		}
	}
}
