using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The server kept the game: its entry in the current games is brought up to date.
	/// </summary>
	public class SaveGameHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "SaveGame";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || gs.fact == null || res == null)
			{
				return false;
			}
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
