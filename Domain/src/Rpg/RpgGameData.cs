using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// Game data of the games with a generated world: its worlds, zone and terrain types, and the
	/// items, classes and monsters in them.
	/// </summary>
	public class RpgGameData : GameData
	{
		public RpgGameData()
		{
			WorldStubs = new List<WorldStub>();
			ZoneTypes = new List<ZoneType>();
			TextureTypes = new List<TextureType>();
			TreeTypes = new List<TreeType>();
			RockTypes = new List<RockType>();
			FenceTypes = new List<FenceType>();
			BridgeTypes = new List<BridgeType>();
			LocationTypes = new List<LocationType>();
			TileTypes = new List<TileType>();
			ItemTypes = new List<ItemType>();
			EquipSlots = new List<EquipSlot>();
			MonsterTypes = new List<MonsterType>();
			ClassTypes = new List<ClassType>();
			Spells = new List<Spell>();
		}

		/// <summary>
		/// The worlds the world sim runs.
		/// </summary>
		public IList<WorldStub> WorldStubs { get; set; }
		public IList<ZoneType> ZoneTypes { get; set; }
		public IList<TextureType> TextureTypes { get; set; }
		public IList<TreeType> TreeTypes { get; set; }
		public IList<RockType> RockTypes { get; set; }
		public IList<FenceType> FenceTypes { get; set; }
		public IList<BridgeType> BridgeTypes { get; set; }
		public IList<LocationType> LocationTypes { get; set; }
		public IList<TileType> TileTypes { get; set; }
		public IList<ItemType> ItemTypes { get; set; }
		public IList<EquipSlot> EquipSlots { get; set; }
		public IList<MonsterType> MonsterTypes { get; set; }
		public IList<ClassType> ClassTypes { get; set; }
		public IList<Spell> Spells { get; set; }
	}
}
