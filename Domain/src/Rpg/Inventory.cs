using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// The items a character carries (Items, the bag) and wears (Equipment, each in the slot named
	/// by its EquipSlotId). An item is in one of the two lists: equipping takes it out of the bag,
	/// unequipping puts it back. Items are known by their Id.
	/// With saveNow the character is written to its repository at once; with sendUpdate a server
	/// also returns an AddItem result, so the client gets the item too.
	/// </summary>
	public class Inventory
	{
		public List<Item> Items { get; set; }
		public List<Item> Equipment { get; set; }

		public Inventory()
		{
			Items = new List<Item>();
			Equipment = new List<Item>();
		}

		/// <summary>
		/// Puts the item in the bag (an item without an id gets one). An item already held, in the
		/// bag or worn, is not added again; false then.
		/// </summary>
		public bool AddItem(GameState gs, Character ch, Item item, bool saveNow = false, bool sendUpdate = false)
		{
			if (item == null)
			{
				return false;
			}
			if (string.IsNullOrEmpty(item.Id))
			{
				item.Id = HashUtils.NewGuid();
			}
			if (Find(Items, item.Id) != null || Find(Equipment, item.Id) != null)
			{
				return false;
			}
			Items.Add(item);
			if (sendUpdate && gs != null && gs.IsServer && gs.rs != null)
			{
				gs.rs.AddResult(new Result() { Ok = true, Name = "AddItem", Data = item });
			}
			Save(gs, ch, saveNow);
			return true;
		}

		/// <summary>
		/// Wears the item, from the bag or from another slot, in the slot. An item goes only into
		/// the slots of its item type (into its own EquipSlotId when the type is unknown). What was
		/// in that slot goes back to the bag. Equipping an item where it already is succeeds.
		/// </summary>
		public bool EquipItem(GameState gs, Character ch, string itemId, int slotId, bool saveNow = false)
		{
			if (string.IsNullOrEmpty(itemId) || slotId < 1)
			{
				return false;
			}
			Item worn = Find(Equipment, itemId);
			if (worn != null && worn.EquipSlotId == slotId)
			{
				return true;
			}
			Item item = worn != null ? worn : Find(Items, itemId);
			if (item == null || !FitsSlot(gs, item, slotId))
			{
				return false;
			}
			Item current = Find(Equipment, slotId);
			if (current != null)
			{
				Equipment.Remove(current);
				Items.Add(current);
			}
			if (worn != null)
			{
				Equipment.Remove(worn);
			}
			else
			{
				Items.Remove(item);
			}
			item.EquipSlotId = slotId;
			Equipment.Add(item);
			Save(gs, ch, saveNow);
			return true;
		}

		/// <summary>
		/// Takes the worn item off into the bag; false when it is not worn.
		/// </summary>
		public bool UnequipItem(GameState gs, Character ch, string itemId, bool saveNow = false)
		{
			Item worn = Find(Equipment, itemId);
			if (worn == null)
			{
				return false;
			}
			Equipment.Remove(worn);
			Items.Add(worn);
			Save(gs, ch, saveNow);
			return true;
		}

		/// <summary>
		/// The worn items, as a new list.
		/// </summary>
		public IList<Item> GetAllEquipment(GameState gs, Character ch)
		{
			return new List<Item>(Equipment);
		}

		/// <summary>
		/// The items in the bag, as a new list.
		/// </summary>
		public IList<Item> GetAllInventory(GameState gs, Character ch)
		{
			return new List<Item>(Items);
		}

		/// <summary>
		/// How many items of the type are held, in the bag and worn.
		/// </summary>
		public long GetCount(GameState gs, Character ch, int itemTypeId)
		{
			long count = 0;
			foreach (Item item in Items)
			{
				if (item != null && item.ItemTypeId == itemTypeId)
				{
					count += item.Quantity;
				}
			}
			foreach (Item item in Equipment)
			{
				if (item != null && item.ItemTypeId == itemTypeId)
				{
					count += item.Quantity;
				}
			}
			return count;
		}

		/// <summary>
		/// The worn item with this id, or null when it is not worn.
		/// </summary>
		public Item GetEquipById(GameState gs, Character ch, string itemId)
		{
			return Find(Equipment, itemId);
		}

		/// <summary>
		/// The item worn in the slot, or null.
		/// </summary>
		public Item GetEquipBySlot(GameState gs, Character ch, int slotId)
		{
			return Find(Equipment, slotId);
		}

		/// <summary>
		/// The item held with this id, in the bag or worn, or null.
		/// </summary>
		public Item GetItem(string itemId)
		{
			Item item = Find(Items, itemId);
			return item != null ? item : Find(Equipment, itemId);
		}

		private bool FitsSlot(GameState gs, Item item, int slotId)
		{
			ItemType itype = gs != null && gs.data != null ? gs.data.Get<ItemType>(item.ItemTypeId) : null;
			if (itype == null)
			{
				return item.EquipSlotId == slotId;
			}
			return itype.FirstEquipSlotId == slotId || itype.SecondEquipSlotId == slotId;
		}

		private void Save(GameState gs, Character ch, bool saveNow)
		{
			if (!saveNow || gs == null || gs.fact == null || gs.repoFact == null || ch == null)
			{
				return;
			}
			ICharacterService charService = gs.fact.GetInstance<ICharacterService>();
			if (charService != null)
			{
				charService.Save(ch, gs.repoFact);
			}
		}

		private static Item Find(List<Item> list, string itemId)
		{
			if (list == null || string.IsNullOrEmpty(itemId))
			{
				return null;
			}
			foreach (Item item in list)
			{
				if (item != null && item.Id == itemId)
				{
					return item;
				}
			}
			return null;
		}

		private static Item Find(List<Item> list, int slotId)
		{
			if (list == null)
			{
				return null;
			}
			foreach (Item item in list)
			{
				if (item != null && item.EquipSlotId == slotId)
				{
					return item;
				}
			}
			return null;
		}
	}
}
