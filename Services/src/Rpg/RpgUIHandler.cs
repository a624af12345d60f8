using System.Collections.Generic;
using Domain;

namespace Services.Rpg
{
	/// <summary>
	/// The play-screen handler of the RPG games. Their play is not in turns on a board, so there
	/// is no turn to pass and no move to replay; drag positions are only kept.
	/// </summary>
	public class RpgUIHandler : IGameUIHandler, IService
	{
		public int ClickedReplayTimes { get; set; }
		public MyPointF StartPos { get; set; }
		public MyPoint StartGrid { get; set; }
		public MyPoint CurrentGrid { get; set; }

		/// <summary>
		/// Always empty: there are no moves to replay.
		/// </summary>
		public IList<GameMove> MovesBeingShown { get; private set; }

		public RpgUIHandler()
		{
			MovesBeingShown = new List<GameMove>();
		}

		public virtual void HandleStartDrag(IBoardPiece piece, MyPointF screenPos, GameState gs, BaseGame game, float screenWidth, float screenHeight)
		{
		}

		public virtual void HandleMove(IBoardPiece piece, MyPointF screenPos, GameState gs, BaseGame game, float screenWidth, float screenHeight)
		{
		}

		public virtual void PassMove(GameState gs, BaseGame game)
		{
		}

		public virtual void SetupReplayData(GameState gs, BaseGame game)
		{
			ClickedReplayTimes = 0;
		}

		public virtual void OnReplayTurn(GameState gs, BaseGame game)
		{
			ClickedReplayTimes++;
		}

		public virtual bool ShowNextMove(GameState gs, BaseGame game)
		{
			return false;
		}
	}
}
