using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// A kind of item: its art (ArtUrl, IconUrl), the slots it is worn in (0 for none) and the
	/// stat effects it gives.
	/// </summary>
	public class ItemType
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string NameId { get; set; }
		public string Description { get; set; }
		public string ArtUrl { get; set; }
		public string IconUrl { get; set; }
		public int FirstEquipSlotId { get; set; }
		public int SecondEquipSlotId { get; set; }
		public List<ItemEffect> Effects { get; set; }

		public ItemType()
		{
			Effects = new List<ItemEffect>();
		}
	}
}
