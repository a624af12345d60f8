using Domain;

namespace Services.Commands
{
	/// <summary>
	/// A board game result handler, found by the result's name; it handles a result only where
	/// there is a game state with its services.
	/// </summary>
	public abstract class BoardGameResultHandler : IResultHandler, ISetupDictionary
	{
		private string _key;

		protected BoardGameResultHandler(string key)
		{
			_key = key;
		}

		public object GetKey()
		{
			return _key;
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || gs.fact == null || res == null)
			{
				return false;
			}
			return Handle(gs, res);
		}

		protected abstract bool Handle(GameState gs, Result res);
	}
}
