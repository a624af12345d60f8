namespace Domain.Rpg
{
	/// <summary>
	/// A world item picked up: who took it (MonsterId, a character id) and the item.
	/// </summary>
	public class ItemPickupData
	{
		public string MonsterId { get; set; }
		public Item Item { get; set; }
	}
}
