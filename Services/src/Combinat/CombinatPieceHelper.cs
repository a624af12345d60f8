using System;
using Domain;
using Domain.Combinat;

namespace Services.Combinat
{
	/// <summary>
	/// A kind of piece whose health and damage grow by a fixed amount per level (level 1 at least)
	/// and whose moves per turn and reach are the same at every level.
	/// </summary>
	public class CombinatPieceHelper : ICombinatPieceHelper
	{
		private string _name;
		private int _healthPerLevel;
		private int _damagePerLevel;
		private int _moveCount;
		private int _speed;

		public CombinatPieceHelper(string name, int healthPerLevel, int damagePerLevel, int moveCount, int speed)
		{
			_name = name;
			_healthPerLevel = healthPerLevel;
			_damagePerLevel = damagePerLevel;
			_moveCount = moveCount;
			_speed = speed;
		}

		public string GetName()
		{
			return _name;
		}

		public int GetMaxHealth(CombinatPiece piece, CombinatGame game, GameState gs)
		{
			return _healthPerLevel * GetLevel(piece);
		}

		public int GetDamage(CombinatPiece piece, CombinatGame game, GameState gs, GameMovement movement)
		{
			return _damagePerLevel * GetLevel(piece);
		}

		public int GetMoveCount(CombinatPiece piece, CombinatGame game, GameState gs)
		{
			return _moveCount;
		}

		public int GetMovementSpeed(CombinatPiece piece, CombinatGame game, GameState gs)
		{
			return _speed;
		}

		private int GetLevel(CombinatPiece piece)
		{
			return piece == null ? 1 : Math.Max(1, piece.Level);
		}
	}
}
