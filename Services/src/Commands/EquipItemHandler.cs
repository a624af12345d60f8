using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The server's answer to equipping an item: what was put on. A refusal is not told here: the
	/// client checks the slot before it asks.
	/// </summary>
	public class EquipItemHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "EquipItem";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || res == null || string.IsNullOrEmpty(res.Msg) || !res.Ok)
			{
				return false;
			}
			gs.Message(res.Msg);
			return res.Ok;
		}
	}
}
