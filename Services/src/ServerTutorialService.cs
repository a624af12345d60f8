using Domain;

namespace Services
{
	/// <summary>
	/// Tutorials on the server: progress is kept and checked as in the base; arrows, messages and
	/// delays belong to the client's screen, so the server shows none.
	/// </summary>
	public class ServerTutorialService : TutorialService
	{
		public override void ShowArrow(GameState gs, string dir, float x, float y)
		{
		}

		public override void HideAllArrows(GameState gs)
		{
		}

		public override void ShowMessage(GameState gs, string msg, float x, float y)
		{
		}

		public override void HideMessage(GameState gs)
		{
		}

		public override void StartDelay(GameState gs, float delaySeconds)
		{
		}
	}
}
