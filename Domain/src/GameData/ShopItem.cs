namespace Domain
{
	/// <summary>
	/// Something the shop sells: EntityKey names what is bought (e.g. an item type) and the price
	/// is CurrencyQuantity of the currency CurrencyTypeId (1 tokens, 2 money).
	/// </summary>
	public class ShopItem
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string IconUrl { get; set; }
		/// <summary>
		/// 1 currency packs, 2 equipment, 3 avatar looks.
		/// </summary>
		public int ShopCategory { get; set; }
		/// <summary>
		/// What kind of thing is bought: 1 a currency, 2 an item, 24 days of subscription.
		/// </summary>
		public int EntityTypeId { get; set; }
		public long EntityKey { get; set; }
		public int Quantity { get; set; }
		public int CurrencyTypeId { get; set; }
		public long CurrencyQuantity { get; set; }
		/// <summary>
		/// How many one character may buy; 0 means no limit.
		/// </summary>
		public int MaxQuantityPurchasable { get; set; }
		public bool Available { get; set; }
		public bool Hidden { get; set; }
	}
}
