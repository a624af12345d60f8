using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The server kept the game: its entry in the current games is brought up to date.
	/// </summary>
	public class SaveGameHandler : BoardGameResultHandler
	{
		public SaveGameHandler() : base("SaveGame")
		{
		}

		protected override bool Handle(GameState gs, Result res)
		{
			BaseGameStub stub = res.Data as BaseGameStub;
			if (!res.Ok || stub == null)
			{
				BoardGameResults.ShowRefusal(gs, res, "The game could not be saved.");
				return false;
			}
			BoardGameResults.SetStub(gs, stub);
			return true;
		}
	}
}
