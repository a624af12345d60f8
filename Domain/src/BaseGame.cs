using System.Collections.Generic;
using Newtonsoft.Json;

namespace Domain
{
	/// <summary>
	/// A saved board game, kept under its id (the owner's user id, or "LocalGameId" offline, for a
	/// game on one device; the server's id for an online game). The board is Width by Height cells,
	/// their kinds (BoardCellTypes) kept row by row in Cells. The current team has MovesRemaining
	/// moves left in its turn and has taken MovesTaken. The three flags at the end tell the drawing
	/// what the game is busy with on this device and are not saved.
	/// </summary>
	public class BaseGame : BaseGameStub
	{
		public int Width { get; set; }
		public int Height { get; set; }
		public List<int> Cells { get; set; }
		public int MovesRemaining { get; set; }
		public int MovesTaken { get; set; }

		/// <summary>
		/// Moves made here that wait to be shown one by one.
		/// </summary>
		[JsonIgnore]
		public bool ReadyToShowMoves { get; set; }

		/// <summary>
		/// Moves are being applied without being shown.
		/// </summary>
		[JsonIgnore]
		public bool ShowingFastMoves { get; set; }

		/// <summary>
		/// The computer is working out its move.
		/// </summary>
		[JsonIgnore]
		public bool TryingAIMove { get; set; }

		public BaseGame()
		{
			Cells = new List<int>();
		}

		/// <summary>
		/// The kind of the cell; BCTYPE_INVALID off the board.
		/// </summary>
		public int GetCellType(int x, int y)
		{
			if (x < 0 || y < 0 || x >= Width || y >= Height || Cells == null || y * Width + x >= Cells.Count)
			{
				return (int)BoardCellTypes.BCTYPE_INVALID;
			}
			return Cells[y * Width + x];
		}

		/// <summary>
		/// Whether x, y is a cell of the board a piece may stand on; with allowBlocked any cell of
		/// the board counts.
		/// </summary>
		public bool IsValidPosition(int x, int y, bool allowBlocked = false)
		{
			int ctype = GetCellType(x, y);
			if (ctype == (int)BoardCellTypes.BCTYPE_INVALID)
			{
				return false;
			}
			return allowBlocked || ctype != (int)BoardCellTypes.BCTYPE_BLOCKED;
		}

		/// <summary>
		/// The entry for lists of current games, with copies of the teams.
		/// </summary>
		public BaseGameStub CreateStub()
		{
			BaseGameStub stub = new BaseGameStub()
			{
				Id = Id,
				GameType = GameType,
				CurrentTeam = CurrentTeam,
				CurrentTurn = CurrentTurn,
				GameIsOver = GameIsOver,
				Winner = Winner,
			};
			if (Teams != null)
			{
				foreach (BaseTeam team in Teams)
				{
					if (team == null)
					{
						continue;
					}
					stub.Teams.Add(new BaseTeam()
					{
						Id = team.Id,
						UserId = team.UserId,
						Name = team.Name,
						SkinId = team.SkinId,
						MovesRemaining = team.MovesRemaining,
					});
				}
			}
			return stub;
		}
	}
}
