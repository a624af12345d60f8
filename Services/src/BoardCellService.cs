using System.Collections.Generic;
using Domain;

namespace Services
{
	/// <summary>
	/// Keeps the drawn cells of the board by position; the platform says how a cell is drawn.
	/// </summary>
	public abstract class BoardCellService : IService
	{
		private Dictionary<string, IBoardCell> _cells = new Dictionary<string, IBoardCell>();

		public abstract IBoardCell CreateBoardCell(GameState gs, int x, int y, int ctype);

		/// <summary>
		/// Draws the cell at x, y; a cell drawn there before is removed first.
		/// </summary>
		public virtual IBoardCell AddCell(GameState gs, int x, int y, int ctype)
		{
			string key = x + "x" + y;
			IBoardCell old;
			if (_cells.TryGetValue(key, out old) && old != null)
			{
				old.RemoveMeFromScene(gs);
			}

			IBoardCell cell = CreateBoardCell(gs, x, y, ctype);
			if (cell == null)
			{
				_cells.Remove(key);
				return null;
			}
			_cells[key] = cell;
			return cell;
		}

		/// <summary>
		/// Removes every drawn cell from the scene.
		/// </summary>
		public virtual void ClearData(GameState gs)
		{
			List<IBoardCell> cells = new List<IBoardCell>(_cells.Values);
			_cells.Clear();
			foreach (IBoardCell cell in cells)
			{
				if (cell != null)
				{
					cell.RemoveMeFromScene(gs);
				}
			}
		}
	}
}
