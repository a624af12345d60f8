using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// An item a character holds: its own id, its item type, the slot it is (or would be) worn in,
	/// how many there are and the stat effects it gives.
	/// </summary>
	public class Item
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public int ItemTypeId { get; set; }
		public int EquipSlotId { get; set; }
		public int Quantity { get; set; }
		public List<ItemEffect> Effects { get; set; }

		public Item()
		{
			Effects = new List<ItemEffect>();
		}

		/// <summary>
		/// The icon of the item's type; empty when the type or its icon is unknown.
		/// </summary>
		public string GetIconUrl(GameState gs)
		{
			if (gs == null || gs.data == null)
			{
				return "";
			}
			ItemType itype = gs.data.Get<ItemType>(ItemTypeId);
			if (itype == null || itype.IconUrl == null)
			{
				return "";
			}
			return itype.IconUrl;
		}

		/// <summary>
		/// A new item of the type, meant for the type's first slot, with the type's effects.
		/// </summary>
		public static Item Create(ItemType itype, string id, int quantity)
		{
			Item item = new Item();
			item.Id = id;
			item.Name = itype.Name;
			item.ItemTypeId = itype.Id;
			item.EquipSlotId = itype.FirstEquipSlotId;
			item.Quantity = quantity;
			if (itype.Effects != null)
			{
				foreach (ItemEffect eff in itype.Effects)
				{
					if (eff != null)
					{
						item.Effects.Add(new ItemEffect() { EffectTypeId = eff.EffectTypeId, Value = eff.Value });
					}
				}
			}
			return item;
		}
	}
}
