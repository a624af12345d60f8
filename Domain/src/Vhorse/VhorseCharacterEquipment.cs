namespace Domain.Vhorse
{
	/// <summary>
	/// An item a character has equipped, as shown to other players; CharacterId is the appearance
	/// row id.
	/// </summary>
	public class VhorseCharacterEquipment
	{
		public long Id { get; set; }
		public long CharacterId { get; set; }
		public int EquipSlotId { get; set; }
		public int ItemTypeId { get; set; }
	}
}
