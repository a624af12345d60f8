using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// The game's side of the play screen: passing a turn, replaying the last moves, and where a
	/// dragged piece started and is now (screen position and board cell).
	/// </summary>
	public interface IGameUIHandler
	{
		int ClickedReplayTimes { get; set; }
		MyPointF StartPos { get; set; }
		MyPoint StartGrid { get; set; }
		MyPoint CurrentGrid { get; set; }

		/// <summary>
		/// The moves of a replay still to be shown, in order.
		/// </summary>
		IList<GameMove> MovesBeingShown { get; }

		/// <summary>
		/// A piece (possibly null, or without a piece) was pressed at the screen position.
		/// </summary>
		void HandleStartDrag(IBoardPiece piece, MyPointF screenPos, GameState gs, BaseGame game, float screenWidth, float screenHeight);

		/// <summary>
		/// The dragged piece is now at the screen position.
		/// </summary>
		void HandleMove(IBoardPiece piece, MyPointF screenPos, GameState gs, BaseGame game, float screenWidth, float screenHeight);

		void PassMove(GameState gs, BaseGame game);
		void SetupReplayData(GameState gs, BaseGame game);
		void OnReplayTurn(GameState gs, BaseGame game);
		/// <summary>
		/// Shows the next move of a replay; false when none is left.
		/// </summary>
		bool ShowNextMove(GameState gs, BaseGame game);
	}
}
