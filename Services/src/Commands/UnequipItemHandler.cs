using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The server's answer to unequipping an item: what was taken off (a refusal is not told, as for EquipItem).
	/// </summary>
	public class UnequipItemHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "UnequipItem";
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
