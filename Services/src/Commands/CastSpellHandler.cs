using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The server's answer to a spell cast: what was cast, or why it was refused.
	/// </summary>
	public class CastSpellHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "CastSpell";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || res == null || string.IsNullOrEmpty(res.Msg))
			{
				return false;
			}
			gs.Message(res.Msg);
			return res.Ok;
		}
	}
}
