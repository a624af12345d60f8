using System.Collections.Generic;
using Domain;

namespace Services
{
	/// <summary>
	/// Keeps the drawn pieces of the board game by piece id; the platform says how a piece is drawn.
	/// </summary>
	public abstract class BoardPieceService : IBoardPieceService
	{
		private Dictionary<int, IBoardPiece> _pieces = new Dictionary<int, IBoardPiece>();

		public abstract IBoardPiece CreateBoardPiece(GameState gs, BasePiece piece);

		/// <summary>
		/// Draws the piece, fading it in on its first drawing when fadeIn is set; a piece with the same
		/// id drawn before is removed at once first.
		/// </summary>
		public virtual IBoardPiece AddPiece(GameState gs, BasePiece piece, bool fadeIn = true)
		{
			if (gs == null || piece == null)
			{
				return null;
			}

			IBoardPiece old;
			if (_pieces.TryGetValue(piece.Id, out old) && old != null)
			{
				old.OnRemove(gs, true);
			}

			IBoardPiece boardPiece = CreateBoardPiece(gs, piece);
			if (boardPiece == null)
			{
				_pieces.Remove(piece.Id);
				return null;
			}
			_pieces[piece.Id] = boardPiece;
			boardPiece.FadeIn = fadeIn;
			boardPiece.Redraw(gs);
			return boardPiece;
		}

		/// <summary>
		/// Shows the drawn pieces again: with removeCurrentPieces every drawn piece is removed at
		/// once, so that the caller can add the board's pieces afresh; otherwise each is redrawn.
		/// </summary>
		public virtual void ShowPieces(GameState gs, bool removeCurrentPieces = true)
		{
			List<IBoardPiece> current = new List<IBoardPiece>(_pieces.Values);
			if (removeCurrentPieces)
			{
				_pieces.Clear();
			}
			foreach (IBoardPiece boardPiece in current)
			{
				if (boardPiece == null)
				{
					continue;
				}
				if (removeCurrentPieces)
				{
					boardPiece.OnRemove(gs, true);
				}
				else
				{
					boardPiece.Redraw(gs);
				}
			}
		}

		/// <summary>
		/// Removes every drawn piece at once.
		/// </summary>
		public virtual void ClearData(GameState gs)
		{
			List<IBoardPiece> current = new List<IBoardPiece>(_pieces.Values);
			_pieces.Clear();
			foreach (IBoardPiece boardPiece in current)
			{
				if (boardPiece != null)
				{
					boardPiece.OnRemove(gs, true);
				}
			}
		}

		/// <summary>
		/// Shows how much damage the piece would take; pieces of the base kind show none.
		/// </summary>
		public virtual void ShowPotentialDamage(GameState gs, BasePiece piece, float amount)
		{
		}
	}
}
