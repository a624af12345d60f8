using Domain;
using Domain.Rpg;

namespace Services.Commands
{
	/// <summary>
	/// An item put down in the zone (Data: its ItemWorldGenData, e.g. the loot of a monster killed)
	/// is shown where it lies.
	/// </summary>
	public class AddWorldItemHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "AddWorldItem";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			ItemWorldGenData iwd = res != null ? res.Data as ItemWorldGenData : null;
			if (gs == null || gs.fact == null || iwd == null || iwd.Item == null || !res.Ok)
			{
				return false;
			}
			IItemGenService itemService = gs.fact.GetInstance<IItemGenService>();
			if (itemService == null)
			{
				return false;
			}
			itemService.CreateWorldItem(gs, iwd, null);
			gs.Message(iwd.Item.Name + " falls to the ground.");
			return true;
		}
	}
}
