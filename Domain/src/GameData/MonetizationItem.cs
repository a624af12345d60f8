namespace Domain
{
	/// <summary>
	/// A product sold for real money through the store: RealMoneyCost in cents, and the price as
	/// shown to the player.
	/// </summary>
	public class MonetizationItem
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string IconUrl { get; set; }
		public string ProductId { get; set; }
		public long RealMoneyCost { get; set; }
		public string RealMoneyCostAppearance { get; set; }
	}
}
