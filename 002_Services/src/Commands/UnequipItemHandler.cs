using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The server's answer to unequipping an item: what was taken off, or why it could not be.
	/// </summary>
	public class UnequipItemHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "UnequipItem";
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
