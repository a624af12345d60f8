using System.Collections.Generic;
using Common;
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Equipping and unequipping the player's items on the server side. In a zone room the change
	/// is also queued on the character, so the room hands it on to be stored.
	/// </summary>
	public class InventoryService : IService
	{
		/// <summary>
		/// Wears the item (itemid) in the slot (slotid); it must be one of its item type's slots.
		/// </summary>
		public Result EquipItemComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			RpgCharacter ch = gs.ch as RpgCharacter;
			if (ch == null)
			{
				return new Result("This character carries no items", false);
			}
			string itemId = comm.GetVar("itemid");
			int slotId = comm.GetInt("slotid");
			Inventory inv = ch.GetItems();
			Item item = inv.GetItem(itemId);
			if (item == null)
			{
				return new Result("You don't have that item", false);
			}
			if (!inv.EquipItem(gs, ch, itemId, slotId))
			{
				EquipSlot slot = gs.data != null ? gs.data.Get<EquipSlot>(slotId) : null;
				return new Result(item.Name + " can't be worn " + (slot != null ? "on the " + StrUtils.SplitOnCaps(slot.Name) : "there"), false);
			}
			QueueChange(gs, ch, comm, itemId, slotId);
			return new Result() { Ok = true, Msg = "You equip " + item.Name, Data = item };
		}

		/// <summary>
		/// Takes the worn item (itemid) off into the bag.
		/// </summary>
		public Result UnequipItemComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			RpgCharacter ch = gs.ch as RpgCharacter;
			if (ch == null)
			{
				return new Result("This character carries no items", false);
			}
			string itemId = comm.GetVar("itemid");
			Inventory inv = ch.GetItems();
			Item item = inv.GetEquipById(gs, ch, itemId);
			if (item == null || !inv.UnequipItem(gs, ch, itemId))
			{
				return new Result("That item isn't worn", false);
			}
			QueueChange(gs, ch, comm, itemId, 0);
			return new Result() { Ok = true, Msg = "You take off " + item.Name, Data = item };
		}

		private void QueueChange(GameState gs, RpgCharacter ch, Command comm, string itemId, int slotId)
		{
			if (gs.room == null)
			{
				return;
			}
			Dictionary<string, string> vars = new Dictionary<string, string>();
			vars["itemid"] = itemId;
			if (slotId > 0)
			{
				vars["slotid"] = slotId.ToString();
			}
			ch.AddUpdateCommand(comm.Name, null, vars);
		}
	}
}
