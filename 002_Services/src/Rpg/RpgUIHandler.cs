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
