namespace Domain
{
	/// <summary>
	/// A reward for finishing a step: EntityTypeId 1 is a currency (EntityKey its type id), 2 an
	/// item (EntityKey its item type id).
	/// </summary>
	public class TutorialRewards
	{
		public int EntityTypeId { get; set; }
		public int EntityKey { get; set; }
		public long Quantity { get; set; }
	}
}
