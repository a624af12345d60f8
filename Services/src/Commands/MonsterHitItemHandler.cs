using Domain;
using Domain.Rpg;

namespace Services.Commands
{
	/// <summary>
	/// A world item was picked up (Data: ItemPickupData): it leaves the zone, and goes into the
	/// bag when this player took it. A refused pickup changes nothing.
	/// </summary>
	public class MonsterHitItemHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "MonsterHitItem";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			ItemPickupData pickup = res != null ? res.Data as ItemPickupData : null;
			if (gs == null || gs.fact == null || pickup == null || pickup.Item == null || !res.Ok)
			{
				return false;
			}
			IItemGenService itemService = gs.fact.GetInstance<IItemGenService>();
			IWorldItem wi = itemService != null ? itemService.FindItem(gs, pickup.Item.Id) : null;
			if (wi != null)
			{
				itemService.Destroy(gs, wi);
			}
			RpgCharacter ch = gs.ch as RpgCharacter;
			if (ch != null && ch.Id == pickup.MonsterId)
			{
				ch.GetItems().AddItem(gs, ch, pickup.Item);
				gs.Message("You pick up " + pickup.Item.Name + ".");
			}
			return true;
		}
	}
}
