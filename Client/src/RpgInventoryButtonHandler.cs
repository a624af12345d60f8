/*
 * Handles two test buttons that change the current character's equipment. One unequips every
 * equipped item, and the other tries to put each inventory item into a free equip slot. Each
 * change is first made on the local Inventory. Only changes that succeed there become
 * "UnequipItem" or "EquipItem" commands, which are gathered into one list and sent in a single
 * SendCommands call. The click is ignored if game state, zone, world, game data, character or
 * inventory is missing, or while a zone is generating.
 */
using UnityEngine;

using Domain;
using Domain.Rpg;
using Services;
using Common;

public class RpgInventoryButtonHandler : BaseBehaviour
{
	#region implementation
	protected override void InnerOnClick(string nm)
	{
		if (gs == null || gs.fact == null) { return; }
		if (gs.zone == null || gs.world == null || UnityZoneGenService.GeneratingZone) { return; }
		RpgGameData rdata = gs.data as RpgGameData;
		if (rdata == null) { return; }

		RpgCharacter rch = gs.ch as RpgCharacter; if (rch == null) { return; }
		Inventory inv = rch.GetItems(); if (inv == null) { return; }

		System.Collections.Generic.IList<Item> allitems = inv.GetAllInventory(gs, rch);

		if (nm == "TestUnequipButton")
		{
			Debug.Log("Unequip test button!");

			// Put all the commands together and send
			System.Collections.Generic.List<Command> multi =
				new System.Collections.Generic.List<Command>();
			Command comm = null;

			System.Collections.Generic.IList<Item> allequips = inv.GetAllEquipment(gs, rch);
			if (allequips == null || allequips.Count < 1) { return; }

			// Unequip all the things
			foreach (Item it in allequips)
			{
				// An item produces a command only when the local inventory reports that it was
				// unequipped, so the server is told only about changes the client made.
				if (inv.UnequipItem(gs, rch, it.Id))
				{
					comm = new Command();
					comm.Name = "UnequipItem";
					comm.SetVar("itemid", it.Id);
					multi.Add(comm);
				}
			}

			if (multi.Count > 0)
			{
				foreach(Command mc in multi) { Debug.Log("Sending comm: " + mc.Name); }
				RealtimeClient.SendCommands(multi);
			}
		}

		if (nm == "TestEquipButton")
		{
			Debug.Log("Equip test button!");
			// Put all the commands together and send
			System.Collections.Generic.List<Command> multi =
				new System.Collections.Generic.List<Command>();
			Command comm = null;

			// Attempt to equip all the items
			if (allitems != null)
			{
				// The loop walks a copy of the list, so changes that EquipItem makes to the
				// inventory cannot disturb the enumeration.
				System.Collections.Generic.List<Item> cp = new System.Collections.Generic.List<Item>(allitems);
				foreach (Item it in cp)
				{
					ItemType it2 = rdata.Get<ItemType>(it.ItemTypeId);
					if (it2 == null) { continue; }

					// This becomes true once the item is equipped in its first slot, and that
					// stops the second-slot attempt for the item.
					bool haveTried = false;

					if (it2.FirstEquipSlotId > 0)
					{
						EquipSlot es = rdata.Get<EquipSlot>(it2.FirstEquipSlotId);
						if (es != null)
						{
							// Does something already occupy this slot ?
							Item currItem = inv.GetEquipBySlot(gs, rch, es.Id);
							// An occupied first slot leaves the item for the second slot.
							if (currItem == null && inv.EquipItem(gs, rch, it.Id, es.Id))
							{
								comm = new Command();
								comm.Name = "EquipItem";
								comm.SetVar("itemid", it.Id);
								comm.SetVar("slotid", es.Id.ToString());
								multi.Add(comm);
								haveTried = true;
							}
						}
					}

					if (it2.SecondEquipSlotId > 0)
					{
						EquipSlot es2 = rdata.Get<EquipSlot>(it2.SecondEquipSlotId);
						if (!haveTried && es2 != null)
						{
							// Does something already occupy this slot ?
							Item currItem = inv.GetEquipBySlot(gs, rch, es2.Id);
							// Skipping here leaves the item unequipped, because the second slot is
							// the last place it is tried.
							if (currItem != null)
							{
								// Can't put this item there
								continue;
							}
							if (inv.EquipItem(gs, rch, it.Id, es2.Id))
							{
								comm = new Command();
								comm.Name = "EquipItem";
								comm.SetVar("itemid", it.Id);
								// This key is "slotid", the same as the first-slot command uses.
								comm.SetVar("slotid", es2.Id.ToString());
								multi.Add(comm);
								haveTried = true;
							}
						}
					}
				}
			}

			if (multi.Count > 0)
			{
				foreach (Command mc in multi) { Debug.Log("Sending comm: " + mc.Name); }
				RealtimeClient.SendCommands(multi);
			}
		}

	}
	#endregion
}
