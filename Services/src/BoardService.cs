using System;
using Domain;

namespace Services
{
	/// <summary>
	/// Where the board of the current game lies on a screen of the given size, in screen units with
	/// y going up: the board takes the room left of the HUD's side panel (the left part of the
	/// screen, where the teams' next pieces wait) and under its row of buttons, centred in it, with
	/// square cells. Row 0 is the top row. Without a game the board is a default-sized one.
	/// </summary>
	public class BoardService : IService
	{
		public const int DefaultWidth = 8;
		public const int DefaultHeight = 6;

		private const float LeftMargin = 0.22f;
		private const float RightMargin = 0.02f;
		private const float TopMargin = 0.13f;
		private const float BottomMargin = 0.05f;

		public float GetCellSize(GameState gs, float screenWidth, float screenHeight)
		{
			int cols = GetWidth(gs);
			int rows = GetHeight(gs);
			float w = screenWidth * (1.0f - LeftMargin - RightMargin) / cols;
			float h = screenHeight * (1.0f - TopMargin - BottomMargin) / rows;
			return Math.Max(0.0f, Math.Min(w, h));
		}

		/// <summary>
		/// The centre of the cell.
		/// </summary>
		public MyPointF GridToLoc(GameState gs, MyPoint grid, float screenWidth, float screenHeight)
		{
			if (grid == null)
			{
				return null;
			}
			float cell = GetCellSize(gs, screenWidth, screenHeight);
			return new MyPointF(GetLeft(gs, screenWidth, screenHeight) + (grid.X + 0.5f) * cell,
				GetTop(gs, screenWidth, screenHeight) - (grid.Y + 0.5f) * cell, 0.0f);
		}

		/// <summary>
		/// The cell under the point; off the board it is a cell outside 0..Width-1, 0..Height-1.
		/// </summary>
		public MyPoint LocToGrid(GameState gs, MyPointF loc, float screenWidth, float screenHeight)
		{
			if (loc == null)
			{
				return null;
			}
			float cell = GetCellSize(gs, screenWidth, screenHeight);
			if (cell <= 0.0f)
			{
				return new MyPoint(-1, -1);
			}
			int x = (int)Math.Floor((loc.X - GetLeft(gs, screenWidth, screenHeight)) / cell);
			int y = (int)Math.Floor((GetTop(gs, screenWidth, screenHeight) - loc.Y) / cell);
			return new MyPoint(x, y);
		}

		private float GetLeft(GameState gs, float screenWidth, float screenHeight)
		{
			float room = screenWidth * (1.0f - LeftMargin - RightMargin);
			return screenWidth * LeftMargin + (room - GetWidth(gs) * GetCellSize(gs, screenWidth, screenHeight)) / 2.0f;
		}

		private float GetTop(GameState gs, float screenWidth, float screenHeight)
		{
			float room = screenHeight * (1.0f - TopMargin - BottomMargin);
			return screenHeight * (1.0f - TopMargin) - (room - GetHeight(gs) * GetCellSize(gs, screenWidth, screenHeight)) / 2.0f;
		}

		private int GetWidth(GameState gs)
		{
			return gs != null && gs.game != null && gs.game.Width > 0 ? gs.game.Width : DefaultWidth;
		}

		private int GetHeight(GameState gs)
		{
			return gs != null && gs.game != null && gs.game.Height > 0 ? gs.game.Height : DefaultHeight;
		}
	}
}
