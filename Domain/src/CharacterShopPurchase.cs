namespace Domain
{
	/// <summary>
	/// How many of one shop item a character has bought.
	/// </summary>
	public class CharacterShopPurchase
	{
		public int ShopItemId { get; set; }
		public long Quantity { get; set; }
	}
}
