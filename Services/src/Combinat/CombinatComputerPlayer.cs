using System;
using System.Collections.Generic;
using Domain;
using Domain.Combinat;

namespace Services.Combinat
{
	/// <summary>
	/// Plays a computer team's turn: move after move it takes the best one the rules allow, as long
	/// as one is worth making. Best is an attack that takes a piece out, then combining two pieces,
	/// then other attacks by the damage done less the damage taken back, then a step towards the
	/// nearest enemy, then putting a waiting piece on the board as near the enemy as it may go.
	/// </summary>
	public class CombinatComputerPlayer
	{
		private class Choice
		{
			public CombinatPiece Piece;
			public int X;
			public int Y;
			public GameMoveType MoveType;
			public int Score;
		}

		public void PlayTurn(GameState gs, CombinatGame game, CombinatService service)
		{
			game.TryingAIMove = true;
			try
			{
				while (!game.GameIsOver && game.MovesRemaining > 0)
				{
					Choice best = FindBestMove(gs, game, service);
					if (best == null)
					{
						break;
					}
					service.ApplyMove(gs, game, best.Piece, best.X, best.Y, best.MoveType);
				}
			}
			finally
			{
				game.TryingAIMove = false;
			}
		}

		private Choice FindBestMove(GameState gs, CombinatGame game, CombinatService service)
		{
			Choice best = null;
			foreach (CombinatPiece piece in service.GetAllPieces(game))
			{
				if (!service.CanAct(game, piece))
				{
					continue;
				}
				for (int y = 0; y < game.Height; y++)
				{
					for (int x = 0; x < game.Width; x++)
					{
						GameMoveType moveType = service.GetMoveType(gs, game, piece, x, y, false, false);
						if (moveType == GameMoveType.None)
						{
							continue;
						}
						int score = Score(gs, game, service, piece, x, y, moveType);
						if (score > 0 && (best == null || score > best.Score))
						{
							best = new Choice() { Piece = piece, X = x, Y = y, MoveType = moveType, Score = score };
						}
					}
				}
			}
			return best;
		}

		private int Score(GameState gs, CombinatGame game, CombinatService service, CombinatPiece piece, int x, int y, GameMoveType moveType)
		{
			switch (moveType)
			{
				case GameMoveType.Attack:
					CombinatPiece target = game.GetPieceAt(x, y);
					int damage = service.GetAttackDamage(gs, game, piece);
					if (damage >= target.CurrHealth)
					{
						return 100 + 10 * target.Level;
					}
					int back = service.GetRetaliateDamage(target, game, gs, GameMovement.Attack);
					if (back >= piece.CurrHealth)
					{
						return 0;
					}
					return Math.Max(1, 20 + 2 * damage - back);
				case GameMoveType.Merge:
					return 60 + 5 * piece.Level;
				case GameMoveType.Move:
					int closer = NearestEnemy(game, service, piece.TeamId, piece.X, piece.Y) - NearestEnemy(game, service, piece.TeamId, x, y);
					return closer > 0 ? 5 * closer : 0;
				case GameMoveType.Place:
					return 5 + Math.Max(0, 10 - NearestEnemy(game, service, piece.TeamId, x, y));
			}
			return 0;
		}

		private int NearestEnemy(CombinatGame game, CombinatService service, int teamId, int x, int y)
		{
			int nearest = game.Width + game.Height;
			foreach (CombinatPiece other in game.Pieces)
			{
				if (other.TeamId != teamId)
				{
					nearest = Math.Min(nearest, service.Distance(x, y, other.X, other.Y));
				}
			}
			return nearest;
		}
	}
}
