using System.Collections.Generic;
using Domain;
using Domain.Combinat;

namespace Services.Combinat
{
	/// <summary>
	/// The play screen of Combinat. Pressing a piece that may act starts a drag and lights up the
	/// cells it may go to; over a cell the HUD shows what dropping it there would do, and over an
	/// enemy the damage it would take. Dropping it carries the move out (see CombinatService); in
	/// delete or split mode the next move deletes or splits (the HUD's buttons set the modes), and
	/// the mode ends with it. The computer's moves, and the last round's moves on Replay, are shown
	/// one by one: each ShowNextMove draws the board as it was before the next of them, and the last
	/// step draws the game's own board again.
	/// </summary>
	public class CombinatUIHandler : IGameUIHandler, IService
	{
		public bool deleting;
		public bool splitting;

		public int ClickedReplayTimes { get; set; }
		public MyPointF StartPos { get; set; }
		public MyPoint StartGrid { get; set; }
		public MyPoint CurrentGrid { get; set; }
		public IBoardPiece CurrentDragItem { get; set; }
		public IList<GameMove> MovesBeingShown { get; private set; }

		private int _lastShownMoveNum;
		private BasePiece _damageShownOn;
		private List<MyPoint> _highlighted = new List<MyPoint>();

		public CombinatUIHandler()
		{
			MovesBeingShown = new List<GameMove>();
		}

		/// <summary>
		/// A game was drawn afresh: nothing of the one before is shown or dragged any more.
		/// </summary>
		public void OnShowGame(GameState gs, CombinatGame game)
		{
			MovesBeingShown.Clear();
			_lastShownMoveNum = game != null ? game.LastMoveNum : 0;
			_damageShownOn = null;
			_highlighted.Clear();
			CurrentDragItem = null;
			CurrentGrid = null;
			ClickedReplayTimes = 0;
			deleting = false;
			splitting = false;
			ShowAction(gs, string.Empty);
		}

		public void HandleStartDrag(IBoardPiece piece, MyPointF screenPos, GameState gs, BaseGame game, float screenWidth, float screenHeight)
		{
			CurrentDragItem = null;
			ClearPreview(gs);
			CombinatGame cg = game as CombinatGame;
			CombinatPiece cp = piece != null ? piece.piece as CombinatPiece : null;
			CombinatService service = GetService(gs);
			if (cg == null || cp == null || service == null || MovesBeingShown.Count > 0)
			{
				return;
			}
			if (!service.IsMyTurn(gs, cg, true) || !service.CanAct(cg, cp))
			{
				return;
			}
			CurrentDragItem = piece;
			if (deleting)
			{
				return;
			}
			BoardCellService cellService = gs.fact.GetInstance<BoardCellService>();
			if (cellService == null)
			{
				return;
			}
			for (int y = 0; y < cg.Height; y++)
			{
				for (int x = 0; x < cg.Width; x++)
				{
					if (service.GetMoveType(gs, cg, cp, x, y, splitting, false) != GameMoveType.None)
					{
						cellService.AddCell(gs, x, y, (int)BoardCellTypes.BCTYPE_HIGHLIGHT);
						_highlighted.Add(new MyPoint(x, y));
					}
				}
			}
		}

		public void HandleMove(IBoardPiece piece, MyPointF screenPos, GameState gs, BaseGame game, float screenWidth, float screenHeight)
		{
			if (CurrentDragItem == null || gs == null || gs.fact == null || screenPos == null)
			{
				return;
			}
			MyPoint grid = gs.fact.GetInstance<BoardService>().LocToGrid(gs, screenPos, screenWidth, screenHeight);
			if (CurrentGrid != null && grid.X == CurrentGrid.X && grid.Y == CurrentGrid.Y)
			{
				return;
			}
			MyPoint lastGrid = CurrentGrid;
			CurrentGrid = grid;
			OnChangedGrid(gs, lastGrid);
		}

		/// <summary>
		/// The drag moved from lastGrid to CurrentGrid, or ended: shows what a drop on CurrentGrid
		/// would do, or, with no drag going on, takes away the lit cells and the previews.
		/// </summary>
		public void OnChangedGrid(GameState gs, MyPoint lastGrid)
		{
			if (gs == null || gs.fact == null)
			{
				return;
			}
			IBoardPieceService pieceService = gs.fact.GetInstance<IBoardPieceService>();
			if (_damageShownOn != null && pieceService != null)
			{
				pieceService.ShowPotentialDamage(gs, _damageShownOn, 0.0f);
			}
			_damageShownOn = null;

			CombinatGame cg = gs.game as CombinatGame;
			CombinatPiece cp = CurrentDragItem != null ? CurrentDragItem.piece as CombinatPiece : null;
			CombinatService service = GetService(gs);
			if (cg == null || cp == null || service == null)
			{
				ClearPreview(gs);
				return;
			}
			string action = string.Empty;
			if (CurrentGrid != null)
			{
				switch (service.GetMoveType(gs, cg, cp, CurrentGrid.X, CurrentGrid.Y, splitting, deleting))
				{
					case GameMoveType.Place:
					case GameMoveType.Move:
						action = "ActionMove";
						break;
					case GameMoveType.Attack:
						action = "ActionAttack";
						_damageShownOn = cg.GetPieceAt(CurrentGrid.X, CurrentGrid.Y);
						if (pieceService != null)
						{
							pieceService.ShowPotentialDamage(gs, _damageShownOn, service.GetAttackDamage(gs, cg, cp));
						}
						break;
					case GameMoveType.Merge:
						action = "ActionMerge";
						break;
					case GameMoveType.Split:
						action = "ActionSplit";
						break;
					case GameMoveType.Delete:
						action = "ActionDelete";
						break;
				}
			}
			ShowAction(gs, action);
		}

		/// <summary>
		/// Drops the dragged piece on CurrentGrid. True when the piece now stands on that cell; false
		/// when the rules refused the move or the piece stays (or left the game).
		/// </summary>
		public bool HandleDragDrop(IBoardPiece piece, GameState gs, BaseGame game, float screenWidth, float screenHeight)
		{
			IBoardPiece dragged = CurrentDragItem;
			MyPoint target = CurrentGrid;
			CurrentDragItem = null;
			CurrentGrid = null;

			CombinatGame cg = game as CombinatGame;
			CombinatPiece cp = dragged != null ? dragged.piece as CombinatPiece : null;
			CombinatService service = GetService(gs);
			if (cg == null || cp == null || service == null || (piece != null && piece != dragged))
			{
				return false;
			}
			if (target == null)
			{
				target = new MyPoint(cp.X, cp.Y);
			}
			GameMoveType moveType = service.GetMoveType(gs, cg, cp, target.X, target.Y, splitting, deleting);
			if (moveType == GameMoveType.None)
			{
				return false;
			}

			List<CombinatPiece> before = service.GetAllPieces(cg);
			service.ApplyMove(gs, cg, cp, target.X, target.Y, moveType);
			if (moveType == GameMoveType.Delete || moveType == GameMoveType.Split)
			{
				deleting = false;
				splitting = false;
			}
			AfterAction(gs, cg, before, cg.MovesRemaining <= 0);
			return (moveType == GameMoveType.Move || moveType == GameMoveType.Place) && cg.Pieces.Contains(cp);
		}

		/// <summary>
		/// A release that moved nothing: the drawn pieces go back to their cells.
		/// </summary>
		public void OnTouchEmptyCell(GameState gs, int x, int y)
		{
			CurrentDragItem = null;
			ClearPreview(gs);
			if (gs == null || gs.fact == null)
			{
				return;
			}
			IBoardPieceService pieceService = gs.fact.GetInstance<IBoardPieceService>();
			if (pieceService != null)
			{
				pieceService.ShowPieces(gs, false);
			}
		}

		public void PassMove(GameState gs, BaseGame game)
		{
			CombinatGame cg = game as CombinatGame;
			CombinatService service = GetService(gs);
			if (cg == null || service == null || MovesBeingShown.Count > 0 || !service.IsMyTurn(gs, cg, true))
			{
				return;
			}
			deleting = false;
			splitting = false;
			ShowAction(gs, string.Empty);
			AfterAction(gs, cg, service.GetAllPieces(cg), true);
		}

		/// <summary>
		/// Queues the moves made here that were not shown yet (the computer's), followed by the
		/// game's own board.
		/// </summary>
		public void SetupReplayData(GameState gs, BaseGame game)
		{
			ClickedReplayTimes = 0;
			CombinatGame cg = game as CombinatGame;
			if (cg == null)
			{
				return;
			}
			List<GameMove> newMoves = cg.Moves.FindAll(m => m.Num > _lastShownMoveNum);
			if (newMoves.Count > 0)
			{
				if (MovesBeingShown.Count > 0 && MovesBeingShown[MovesBeingShown.Count - 1].Pieces == null)
				{
					MovesBeingShown.RemoveAt(MovesBeingShown.Count - 1);
				}
				foreach (GameMove move in newMoves)
				{
					MovesBeingShown.Add(move);
				}
				MovesBeingShown.Add(new GameMove() { Num = cg.LastMoveNum, Turn = cg.CurrentTurn });
			}
			_lastShownMoveNum = cg.LastMoveNum;
			cg.ReadyToShowMoves = MovesBeingShown.Count > 0;
		}

		/// <summary>
		/// Shows the last round's moves again. Each click while they are shown makes them slower.
		/// </summary>
		public void OnReplayTurn(GameState gs, BaseGame game)
		{
			ClickedReplayTimes++;
			CombinatGame cg = game as CombinatGame;
			if (gs == null || cg == null || MovesBeingShown.Count > 0)
			{
				return;
			}
			List<GameMove> moves = cg.Moves.FindAll(m => m.Turn > cg.CurrentTurn - cg.Teams.Count);
			if (moves.Count < 1)
			{
				gs.Message("There are no moves to replay.");
				return;
			}
			CurrentDragItem = null;
			ClearPreview(gs);
			foreach (GameMove move in moves)
			{
				MovesBeingShown.Add(move);
			}
			MovesBeingShown.Add(new GameMove() { Num = cg.LastMoveNum, Turn = cg.CurrentTurn });
			cg.ReadyToShowMoves = true;
		}

		public bool ShowNextMove(GameState gs, BaseGame game)
		{
			CombinatGame cg = game as CombinatGame;
			if (MovesBeingShown.Count < 1 || cg == null || gs == null || gs.fact == null)
			{
				MovesBeingShown.Clear();
				if (cg != null)
				{
					cg.ReadyToShowMoves = false;
				}
				return false;
			}
			GameMove move = MovesBeingShown[0];
			MovesBeingShown.RemoveAt(0);
			cg.ReadyToShowMoves = false;
			CombinatService service = GetService(gs);
			if (service != null)
			{
				if (move.Pieces != null)
				{
					service.ShowPieces(gs, move.Pieces);
				}
				else
				{
					service.ShowPieces(gs, cg.Pieces);
				}
			}
			cg.ReadyToShowMoves = MovesBeingShown.Count > 0;
			gs.Dispatch("HUD");
			return true;
		}

		/// <summary>
		/// After a move or a pass: ends the turn when it is used up (the computer then plays its
		/// turns), draws the board again, or queues the computer's moves to be shown, keeps the game
		/// and tells the players when it is over.
		/// </summary>
		private void AfterAction(GameState gs, CombinatGame cg, List<CombinatPiece> before, bool endTurn)
		{
			CombinatService service = GetService(gs);
			_lastShownMoveNum = cg.LastMoveNum;
			if (endTurn)
			{
				service.EndTurn(gs, cg);
			}
			if (cg.LastMoveNum > _lastShownMoveNum)
			{
				SetupReplayData(gs, cg);
			}
			else
			{
				UpdateDrawings(gs, cg, before);
			}
			service.SaveGame(gs, cg, true);
			if (cg.GameIsOver)
			{
				OnGameOver(gs, cg, service);
			}
			gs.Dispatch("HUD");
		}

		/// <summary>
		/// Pieces that left the game fade out, new ones are drawn, the rest are drawn again.
		/// </summary>
		private void UpdateDrawings(GameState gs, CombinatGame cg, List<CombinatPiece> before)
		{
			IBoardPieceService pieceService = gs.fact.GetInstance<IBoardPieceService>();
			if (pieceService == null)
			{
				return;
			}
			List<CombinatPiece> now = GetService(gs).GetAllPieces(cg);
			foreach (CombinatPiece piece in before)
			{
				if (!now.Contains(piece) && piece.GetBoardPiece() != null)
				{
					piece.GetBoardPiece().OnRemove(gs);
				}
			}
			pieceService.ShowPieces(gs, false);
			foreach (CombinatPiece piece in cg.Pieces)
			{
				if (piece.GetBoardPiece() == null)
				{
					pieceService.AddPiece(gs, piece, true);
				}
			}
		}

		/// <summary>
		/// The winner sees the end-of-game screen; the others are told who won.
		/// </summary>
		private void OnGameOver(GameState gs, CombinatGame cg, CombinatService service)
		{
			if (gs.user != null && !string.IsNullOrEmpty(cg.Winner) && cg.Winner == gs.user.Id)
			{
				IAudioService audio = gs.fact.GetInstance<IAudioService>();
				if (audio != null)
				{
					audio.PlaySound(gs, "Win2");
				}
				IScreenService screenService = gs.fact.GetInstance<IScreenService>();
				if (screenService != null)
				{
					screenService.ShowScreen(gs, "EndGameSocial", false, cg);
				}
				return;
			}
			List<BaseTeam> left = service.GetTeamsInPlay(cg);
			if (left.Count == 1)
			{
				gs.Message(service.GetTeamName(gs, cg, left[0].Id) + " won the game.");
			}
			else
			{
				gs.Message("The game is over.");
			}
		}

		private void ClearPreview(GameState gs)
		{
			if (gs == null || gs.fact == null)
			{
				return;
			}
			if (_damageShownOn != null)
			{
				IBoardPieceService pieceService = gs.fact.GetInstance<IBoardPieceService>();
				if (pieceService != null)
				{
					pieceService.ShowPotentialDamage(gs, _damageShownOn, 0.0f);
				}
				_damageShownOn = null;
			}
			if (_highlighted.Count > 0)
			{
				BoardCellService cellService = gs.fact.GetInstance<BoardCellService>();
				if (cellService != null && gs.game != null)
				{
					foreach (MyPoint cell in _highlighted)
					{
						cellService.AddCell(gs, cell.X, cell.Y, gs.game.GetCellType(cell.X, cell.Y));
					}
				}
				_highlighted.Clear();
			}
			ShowAction(gs, string.Empty);
		}

		private void ShowAction(GameState gs, string action)
		{
			if (gs != null)
			{
				gs.Dispatch("HUD", new EventData("ShowAction", action));
			}
		}

		private CombinatService GetService(GameState gs)
		{
			if (gs == null || gs.fact == null)
			{
				return null;
			}
			return gs.fact.GetInstance<IGameService>() as CombinatService;
		}
	}
}
