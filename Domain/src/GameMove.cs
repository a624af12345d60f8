using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// What a move does: puts a waiting piece on the board, moves a piece, attacks an enemy,
	/// combines two equal pieces into one of the next level, splits a piece into two of the level
	/// below, or takes a piece out of the game. None is a move the rules refuse.
	/// </summary>
	public enum GameMoveType
	{
		None = 0,
		Place = 1,
		Move = 2,
		Attack = 3,
		Merge = 4,
		Split = 5,
		Delete = 6,
	}

	/// <summary>
	/// One action taken in a board game, numbered in order, with the board's pieces as they were
	/// just before it, so that it can be shown again. A move without pieces stands for the game's
	/// own board as it is now.
	/// </summary>
	public class GameMove
	{
		public int Num { get; set; }
		public int Turn { get; set; }
		public int TeamId { get; set; }
		public int PieceId { get; set; }
		public GameMoveType MoveType { get; set; }
		public int FromX { get; set; }
		public int FromY { get; set; }
		public int ToX { get; set; }
		public int ToY { get; set; }
		public List<BasePiece> Pieces { get; set; }
	}
}
