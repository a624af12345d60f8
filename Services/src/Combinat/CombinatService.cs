using System;
using System.Collections.Generic;
using Domain;
using Domain.Combinat;

namespace Services.Combinat
{
	/// <summary>
	/// The game of Combinat. Two to four teams play in turns on a board of cells; each team starts
	/// with two pieces in its corner of the board and has three more waiting to be put on the board.
	/// A turn has five moves; a piece may act as often in a turn as its kind allows. A move puts a
	/// waiting piece on an empty cell of the team's corner or next to one of its pieces, or takes a
	/// piece of the board to a cell within its reach: an empty cell (a move, or in split mode a split
	/// of the piece into two of the level below), an enemy (an attack: the enemy takes the piece's
	/// damage and, if it lives, strikes back with half its own), or an own piece of the same kind and
	/// level (the two combine into one of the next level). In delete mode a move takes one of the
	/// team's pieces out of the game. A team without pieces on the board is out; the game is over
	/// when one team is left, or when only the computer's teams are, and the team left wins. The
	/// computer plays its teams' turns as soon as they come.
	/// </summary>
	public class CombinatService : GameService
	{
		public const int MovesPerTurn = 5;
		public const int NextPieceCount = 3;
		public const int MaxLevel = 8;
		public const int BoardWidth = 8;
		public const int BoardHeight = 6;

		#region Drawing

		/// <summary>
		/// The background of a piece or of a picture, by a two-digit code: "00" is the plain one,
		/// "01" to "04" the teams' colours.
		/// </summary>
		public string GetBGImageName(GameState gs, string code)
		{
			return "Piece_Back_" + code;
		}

		public string GetBGImageName(GameState gs, BasePiece piece)
		{
			if (piece == null)
			{
				return GetBGImageName(gs, "00");
			}
			return GetBGImageName(gs, (piece.TeamId + 1).ToString("00"));
		}

		/// <summary>
		/// The picture of a skin's animal at a level (0 to 8), e.g. "Cat_03".
		/// </summary>
		public string GetAnimalSkinName(GameState gs, string fileNamePrefix, int level)
		{
			return fileNamePrefix + "_" + Math.Max(0, Math.Min(level, MaxLevel)).ToString("00");
		}

		/// <summary>
		/// The picture of the piece: the animal of its team's skin at the piece's level.
		/// </summary>
		public string GetAnimalImageName(GameState gs, BaseGame game, BasePiece piece)
		{
			if (gs == null || gs.data == null || piece == null)
			{
				return string.Empty;
			}
			BaseTeam team = game != null ? game.GetTeamById(piece.TeamId) : null;
			Skin skin = team != null ? gs.data.Get<Skin>(team.SkinId) : null;
			if (skin == null && gs.data.Skins != null && gs.data.Skins.Count > 0)
			{
				skin = gs.data.Skins[0];
			}
			if (skin == null)
			{
				return string.Empty;
			}
			return GetAnimalSkinName(gs, skin.FileNamePrefix, piece.Level);
		}

		/// <summary>
		/// The damage the piece strikes back with when it lives through an attack: half its own.
		/// </summary>
		public int GetRetaliateDamage(CombinatPiece piece, CombinatGame game, GameState gs, GameMovement movement)
		{
			ICombinatPieceHelper helper = GetHelper(gs, piece);
			if (helper == null)
			{
				return 0;
			}
			return helper.GetDamage(piece, game, gs, movement) / 2;
		}

		/// <summary>
		/// The team's colour (setting "TeamColorName" + id) and, when it has one, its player's name:
		/// e.g. "Red Team (Alice)"; "Team 1" for team 0 without a colour.
		/// </summary>
		public string GetTeamName(GameState gs, BaseGame game, int teamId)
		{
			string color = gs != null && gs.settings != null ? gs.settings.Find("TeamColorName" + teamId) : null;
			string name = String.IsNullOrEmpty(color) ? "Team " + (teamId + 1) : color + " Team";
			BaseTeam team = game != null ? game.GetTeamById(teamId) : null;
			if (team != null && !String.IsNullOrEmpty(team.Name))
			{
				name += " (" + team.Name + ")";
			}
			return name;
		}

		public override void ShowGame(GameState gs, BaseGame game)
		{
			if (gs == null || gs.fact == null || gs.IsServer)
			{
				return;
			}
			ClearGameImages(gs);
			CombinatGame cg = game as CombinatGame;
			if (cg == null)
			{
				return;
			}
			cg.ReadyToShowMoves = false;
			cg.ShowingFastMoves = false;
			cg.TryingAIMove = false;

			BoardCellService cellService = gs.fact.GetInstance<BoardCellService>();
			if (cellService != null)
			{
				for (int y = 0; y < cg.Height; y++)
				{
					for (int x = 0; x < cg.Width; x++)
					{
						cellService.AddCell(gs, x, y, cg.GetCellType(x, y));
					}
				}
			}
			ShowPieces(gs, cg.Pieces);

			CombinatUIHandler uiHandler = gs.fact.GetInstance<IGameUIHandler>() as CombinatUIHandler;
			if (uiHandler != null)
			{
				uiHandler.OnShowGame(gs, cg);
			}
			gs.Dispatch("HUD");
		}

		/// <summary>
		/// Draws these pieces as the board's pieces, with the teams' waiting pieces, in place of
		/// every piece drawn before.
		/// </summary>
		public void ShowPieces(GameState gs, IEnumerable<BasePiece> pieces)
		{
			IBoardPieceService pieceService = gs.fact.GetInstance<IBoardPieceService>();
			if (pieceService == null)
			{
				return;
			}
			pieceService.ShowPieces(gs, true);
			if (pieces == null)
			{
				return;
			}
			foreach (BasePiece piece in pieces)
			{
				if (piece != null)
				{
					pieceService.AddPiece(gs, piece, false);
				}
			}
		}

		public override void ClearGameImages(GameState gs)
		{
			if (gs == null || gs.fact == null || gs.IsServer)
			{
				return;
			}
			BoardCellService cellService = gs.fact.GetInstance<BoardCellService>();
			if (cellService != null)
			{
				cellService.ClearData(gs);
			}
			BoardPieceService pieceService = gs.fact.GetInstance<IBoardPieceService>() as BoardPieceService;
			if (pieceService != null)
			{
				pieceService.ClearData(gs);
			}
		}

		#endregion

		#region Saving

		public bool IsOnlineGame(BaseGame game)
		{
			return game != null && (game.GameType == GameRequestType.Random || game.GameType == GameRequestType.Friend ||
				game.GameType == GameRequestType.AsyncWithFriends || game.GameType == GameRequestType.TimedWithFriends);
		}

		/// <summary>
		/// Keeps the game on this device; with saveNow an online game is also sent to the server,
		/// which keeps it for the other players.
		/// </summary>
		public override bool SaveGame(GameState gs, BaseGame game, bool saveNow)
		{
			bool ok = base.SaveGame(gs, game, saveNow);
			if (!ok || !saveNow || gs.IsServer || !IsOnlineGame(game) || gs.user == null || gs.user.Id == ClientCommandService.LocalUserId)
			{
				return ok;
			}
			Command comm = new Command();
			comm.Name = "SaveGame";
			comm.SetVar("gameid", game.Id);
			comm.Data = game;
			ClientCommandService commandService = gs.fact.GetInstance<ClientCommandService>();
			return commandService.GetData(gs, comm);
		}

		#endregion

		#region Making a game

		/// <summary>
		/// A new game for the teams (ids 0 up, in playing order): the board, each team's first pieces
		/// in its corner and its waiting pieces, and the first team's turn. The computer plays at once
		/// if the first team is its own.
		/// </summary>
		public CombinatGame CreateGame(GameState gs, GameRequestType gameType, IList<CombinatTeam> teams)
		{
			CombinatGame game = new CombinatGame();
			game.GameType = gameType;
			game.Width = BoardWidth;
			game.Height = BoardHeight;
			for (int i = 0; i < game.Width * game.Height; i++)
			{
				game.Cells.Add((int)BoardCellTypes.BCTYPE_NORMAL);
			}
			// Two blocked cells in the middle, each the other's mirror through the centre.
			game.Cells[2 * game.Width + 3] = (int)BoardCellTypes.BCTYPE_BLOCKED;
			game.Cells[3 * game.Width + 4] = (int)BoardCellTypes.BCTYPE_BLOCKED;

			foreach (CombinatTeam team in teams)
			{
				game.Teams.Add(team);
			}
			foreach (CombinatTeam team in teams)
			{
				List<MyPoint> home = GetHomeCells(game, team.Id);
				int[] startTypes = new int[] { CombinatPieceHelperFactory.Fighter, CombinatPieceHelperFactory.Scout };
				for (int i = 0; i < startTypes.Length && i < home.Count; i++)
				{
					CombinatPiece piece = NewPiece(gs, game, team.Id, startTypes[i], 1);
					piece.X = home[i].X;
					piece.Y = home[i].Y;
					game.Pieces.Add(piece);
				}
				team.NextPieces = new CombinatPiece[NextPieceCount];
				for (int i = 0; i < NextPieceCount; i++)
				{
					team.NextPieces[i] = NewWaitingPiece(gs, game, team.Id);
				}
			}
			game.CurrentTurn = 1;
			game.CurrentTeam = teams.Count > 0 ? teams[0].Id : 0;
			StartTurn(gs, game);
			PlayComputerTurns(gs, game);
			return game;
		}

		/// <summary>
		/// The 2 by 2 cells of the team's corner, its own corner first: team 0 top left, 1 bottom
		/// right, 2 top right, 3 bottom left.
		/// </summary>
		public List<MyPoint> GetHomeCells(BaseGame game, int teamId)
		{
			List<MyPoint> list = new List<MyPoint>();
			int corner = ((teamId % 4) + 4) % 4;
			bool right = corner == 1 || corner == 2;
			bool bottom = corner == 1 || corner == 3;
			int cx = right ? game.Width - 1 : 0;
			int cy = bottom ? game.Height - 1 : 0;
			int dx = right ? -1 : 1;
			int dy = bottom ? -1 : 1;
			list.Add(new MyPoint(cx, cy));
			list.Add(new MyPoint(cx, cy + dy));
			list.Add(new MyPoint(cx + dx, cy));
			list.Add(new MyPoint(cx + dx, cy + dy));
			return list;
		}

		private CombinatPiece NewPiece(GameState gs, CombinatGame game, int teamId, int pieceType, int level)
		{
			CombinatPiece piece = new CombinatPiece();
			piece.Id = ++game.LastPieceId;
			piece.TeamId = teamId;
			piece.PieceType = pieceType;
			piece.Level = level;
			piece.X = -1;
			piece.Y = -1;
			ICombinatPieceHelper helper = GetHelper(gs, piece);
			piece.CurrHealth = helper != null ? helper.GetMaxHealth(piece, game, gs) : 1;
			return piece;
		}

		/// <summary>
		/// A level 1 piece of a kind chosen at random, off the board and ready to be put on it.
		/// </summary>
		private CombinatPiece NewWaitingPiece(GameState gs, CombinatGame game, int teamId)
		{
			MyRandom rand = gs.rand ?? new MyRandom();
			CombinatPiece piece = NewPiece(gs, game, teamId, rand.Next(1, CombinatPieceHelperFactory.PieceTypeCount + 1), 1);
			piece.MovesRemaining = 1;
			return piece;
		}

		#endregion

		#region Rules

		public ICombinatPieceHelper GetHelper(GameState gs, BasePiece piece)
		{
			if (piece == null)
			{
				return null;
			}
			CombinatPieceHelperFactory factory = new CombinatPieceHelperFactory();
			return factory.GetHelper(gs, piece.PieceType);
		}

		/// <summary>
		/// The pieces on the board and the teams' waiting pieces.
		/// </summary>
		public List<CombinatPiece> GetAllPieces(CombinatGame game)
		{
			List<CombinatPiece> list = new List<CombinatPiece>(game.Pieces);
			foreach (BaseTeam team in game.Teams)
			{
				CombinatTeam ct = team as CombinatTeam;
				if (ct == null || ct.NextPieces == null)
				{
					continue;
				}
				foreach (CombinatPiece piece in ct.NextPieces)
				{
					if (piece != null)
					{
						list.Add(piece);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// The teams that still have pieces on the board.
		/// </summary>
		public List<BaseTeam> GetTeamsInPlay(CombinatGame game)
		{
			List<BaseTeam> list = new List<BaseTeam>();
			foreach (BaseTeam team in game.Teams)
			{
				foreach (CombinatPiece piece in game.Pieces)
				{
					if (piece.TeamId == team.Id)
					{
						list.Add(team);
						break;
					}
				}
			}
			return list;
		}

		public bool IsOnBoard(CombinatGame game, BasePiece piece)
		{
			return piece != null && game.Pieces.Contains(piece as CombinatPiece);
		}

		/// <summary>
		/// Whether the piece may act now: the game goes on, the piece is its team's, it is the team's
		/// turn and both the team and the piece have moves left.
		/// </summary>
		public bool CanAct(CombinatGame game, CombinatPiece piece)
		{
			if (game == null || piece == null || game.GameIsOver || piece.TeamId != game.CurrentTeam)
			{
				return false;
			}
			if (game.MovesRemaining < 1 || piece.MovesRemaining < 1)
			{
				return false;
			}
			return IsOnBoard(game, piece) || IsWaiting(game, piece);
		}

		/// <summary>
		/// What taking the piece to the cell would do; None when the rules refuse it.
		/// </summary>
		public GameMoveType GetMoveType(GameState gs, CombinatGame game, CombinatPiece piece, int x, int y, bool splitting, bool deleting)
		{
			if (!CanAct(game, piece))
			{
				return GameMoveType.None;
			}
			if (deleting)
			{
				return GameMoveType.Delete;
			}
			if (!game.IsValidPosition(x, y))
			{
				return GameMoveType.None;
			}
			CombinatPiece target = game.GetPieceAt(x, y);
			if (!IsOnBoard(game, piece))
			{
				if (!splitting && target == null && CanPlaceAt(game, piece.TeamId, x, y))
				{
					return GameMoveType.Place;
				}
				return GameMoveType.None;
			}
			if (target == piece)
			{
				return GameMoveType.None;
			}
			ICombinatPieceHelper helper = GetHelper(gs, piece);
			if (helper == null || Distance(piece.X, piece.Y, x, y) > helper.GetMovementSpeed(piece, game, gs))
			{
				return GameMoveType.None;
			}
			if (splitting)
			{
				return target == null && piece.Level >= 2 ? GameMoveType.Split : GameMoveType.None;
			}
			if (target == null)
			{
				return GameMoveType.Move;
			}
			if (target.TeamId != piece.TeamId)
			{
				return GameMoveType.Attack;
			}
			if (target.PieceType == piece.PieceType && target.Level == piece.Level && piece.Level < MaxLevel)
			{
				return GameMoveType.Merge;
			}
			return GameMoveType.None;
		}

		/// <summary>
		/// The damage the piece would do to the one on the cell by attacking it.
		/// </summary>
		public int GetAttackDamage(GameState gs, CombinatGame game, CombinatPiece piece)
		{
			ICombinatPieceHelper helper = GetHelper(gs, piece);
			return helper != null ? helper.GetDamage(piece, game, gs, GameMovement.Attack) : 0;
		}

		/// <summary>
		/// Carries out a move that GetMoveType allowed, keeps it (with the board as it was before it)
		/// for replays, counts it against the team's and the piece's moves and checks whether the game
		/// is over. The turn does not end here: see EndTurn.
		/// </summary>
		public void ApplyMove(GameState gs, CombinatGame game, CombinatPiece piece, int x, int y, GameMoveType moveType)
		{
			if (moveType == GameMoveType.None || !CanAct(game, piece))
			{
				return;
			}
			GameMove move = new GameMove();
			move.Num = ++game.LastMoveNum;
			move.Turn = game.CurrentTurn;
			move.TeamId = piece.TeamId;
			move.PieceId = piece.Id;
			move.MoveType = moveType;
			move.FromX = piece.X;
			move.FromY = piece.Y;
			move.ToX = x;
			move.ToY = y;
			move.Pieces = new List<BasePiece>();
			foreach (CombinatPiece p in game.Pieces)
			{
				move.Pieces.Add((BasePiece)DomainSerializer.MakeCopy(p));
			}

			CombinatPiece target = game.GetPieceAt(x, y);
			piece.MovesRemaining--;
			switch (moveType)
			{
				case GameMoveType.Place:
					TakeWaitingPiece(gs, game, piece);
					piece.X = x;
					piece.Y = y;
					piece.MovesRemaining = 0;
					game.Pieces.Add(piece);
					break;
				case GameMoveType.Move:
					piece.X = x;
					piece.Y = y;
					break;
				case GameMoveType.Attack:
					target.CurrHealth -= GetAttackDamage(gs, game, piece);
					if (target.CurrHealth <= 0)
					{
						game.Pieces.Remove(target);
					}
					else
					{
						piece.CurrHealth -= GetRetaliateDamage(target, game, gs, GameMovement.Attack);
						if (piece.CurrHealth <= 0)
						{
							game.Pieces.Remove(piece);
						}
					}
					break;
				case GameMoveType.Merge:
					target.Level++;
					target.Upgrades += 1 + piece.Upgrades;
					ICombinatPieceHelper helper = GetHelper(gs, target);
					int maxHealth = helper != null ? helper.GetMaxHealth(target, game, gs) : target.CurrHealth + piece.CurrHealth;
					target.CurrHealth = Math.Min(maxHealth, target.CurrHealth + piece.CurrHealth);
					game.Pieces.Remove(piece);
					break;
				case GameMoveType.Split:
					CombinatPiece half = NewPiece(gs, game, piece.TeamId, piece.PieceType, piece.Level - 1);
					piece.Level--;
					half.CurrHealth = Math.Max(1, Math.Min(half.CurrHealth, piece.CurrHealth / 2));
					ICombinatPieceHelper splitHelper = GetHelper(gs, piece);
					int splitMax = splitHelper != null ? splitHelper.GetMaxHealth(piece, game, gs) : piece.CurrHealth;
					piece.CurrHealth = Math.Max(1, Math.Min(splitMax, piece.CurrHealth - half.CurrHealth));
					half.X = x;
					half.Y = y;
					game.Pieces.Add(half);
					break;
				case GameMoveType.Delete:
					if (!game.Pieces.Remove(piece))
					{
						TakeWaitingPiece(gs, game, piece);
					}
					break;
			}

			game.MovesRemaining--;
			game.MovesTaken++;
			BaseTeam team = game.GetTeamById(game.CurrentTeam);
			if (team != null)
			{
				team.MovesRemaining = game.MovesRemaining;
			}
			game.Moves.Add(move);
			CheckGameOver(game);
		}

		/// <summary>
		/// Ends the current team's turn: the next team still in play gets its turn, and the computer
		/// plays each of its teams' turns that follow, until a player's turn comes or the game ends.
		/// </summary>
		public void EndTurn(GameState gs, CombinatGame game)
		{
			if (game == null || game.GameIsOver)
			{
				return;
			}
			NextTeam(gs, game);
			PlayComputerTurns(gs, game);
		}

		private void PlayComputerTurns(GameState gs, CombinatGame game)
		{
			CombinatComputerPlayer computer = new CombinatComputerPlayer();
			CombinatTeam team = game.GetTeamById(game.CurrentTeam) as CombinatTeam;
			while (!game.GameIsOver && team != null && team.AIPlayer)
			{
				computer.PlayTurn(gs, game, this);
				if (!game.GameIsOver)
				{
					NextTeam(gs, game);
				}
				team = game.GetTeamById(game.CurrentTeam) as CombinatTeam;
			}
		}

		private void NextTeam(GameState gs, CombinatGame game)
		{
			BaseTeam current = game.GetTeamById(game.CurrentTeam);
			if (current != null)
			{
				current.MovesRemaining = 0;
			}
			List<BaseTeam> inPlay = GetTeamsInPlay(game);
			int index = game.Teams.IndexOf(current);
			for (int i = 1; i <= game.Teams.Count; i++)
			{
				BaseTeam next = game.Teams[(index + i + game.Teams.Count) % game.Teams.Count];
				if (inPlay.Contains(next))
				{
					game.CurrentTeam = next.Id;
					break;
				}
			}
			game.CurrentTurn++;
			StartTurn(gs, game);
		}

		/// <summary>
		/// The current team gets its moves, its pieces theirs; only the moves of the last round are
		/// kept.
		/// </summary>
		private void StartTurn(GameState gs, CombinatGame game)
		{
			game.MovesRemaining = MovesPerTurn;
			game.MovesTaken = 0;
			CombinatTeam team = game.GetTeamById(game.CurrentTeam) as CombinatTeam;
			if (team != null)
			{
				team.MovesRemaining = MovesPerTurn;
				foreach (CombinatPiece piece in team.NextPieces)
				{
					if (piece != null)
					{
						piece.MovesRemaining = 1;
					}
				}
			}
			foreach (CombinatPiece piece in game.Pieces)
			{
				if (piece.TeamId == game.CurrentTeam)
				{
					ICombinatPieceHelper helper = GetHelper(gs, piece);
					piece.MovesRemaining = helper != null ? helper.GetMoveCount(piece, game, gs) : 1;
				}
			}
			game.Moves.RemoveAll(m => m.Turn <= game.CurrentTurn - game.Teams.Count);
		}

		private void CheckGameOver(CombinatGame game)
		{
			List<BaseTeam> inPlay = GetTeamsInPlay(game);
			bool playerLeft = false;
			foreach (BaseTeam team in inPlay)
			{
				CombinatTeam ct = team as CombinatTeam;
				if (ct == null || !ct.AIPlayer)
				{
					playerLeft = true;
				}
			}
			if (inPlay.Count > 1 && playerLeft)
			{
				return;
			}
			game.GameIsOver = true;
			game.MovesRemaining = 0;
			game.Winner = inPlay.Count == 1 ? inPlay[0].UserId : null;
		}

		private bool IsWaiting(CombinatGame game, CombinatPiece piece)
		{
			CombinatTeam team = game.GetTeamById(piece.TeamId) as CombinatTeam;
			return team != null && team.NextPieces != null && Array.IndexOf(team.NextPieces, piece) >= 0;
		}

		/// <summary>
		/// A waiting piece may go on an empty cell of its team's corner or next to one of its pieces.
		/// </summary>
		public bool CanPlaceAt(CombinatGame game, int teamId, int x, int y)
		{
			foreach (MyPoint home in GetHomeCells(game, teamId))
			{
				if (home.X == x && home.Y == y)
				{
					return true;
				}
			}
			foreach (CombinatPiece piece in game.Pieces)
			{
				if (piece.TeamId == teamId && Distance(piece.X, piece.Y, x, y) == 1)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Takes the piece out of its team's waiting pieces; the others move up and a new one waits
		/// last.
		/// </summary>
		private void TakeWaitingPiece(GameState gs, CombinatGame game, CombinatPiece piece)
		{
			CombinatTeam team = game.GetTeamById(piece.TeamId) as CombinatTeam;
			if (team == null || team.NextPieces == null)
			{
				return;
			}
			int index = Array.IndexOf(team.NextPieces, piece);
			if (index < 0)
			{
				return;
			}
			for (int i = index; i < team.NextPieces.Length - 1; i++)
			{
				team.NextPieces[i] = team.NextPieces[i + 1];
			}
			team.NextPieces[team.NextPieces.Length - 1] = NewWaitingPiece(gs, game, team.Id);
		}

		/// <summary>
		/// Cells apart, counting diagonal steps as one.
		/// </summary>
		public int Distance(int x1, int y1, int x2, int y2)
		{
			return Math.Max(Math.Abs(x1 - x2), Math.Abs(y1 - y2));
		}

		#endregion
	}
}
