using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The server's answer to equipping an item: what was put on, or why it could not be.
	/// </summary>
	public class EquipItemHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "EquipItem";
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
