namespace Domain
{
	/// <summary>
	/// Buying shop items (GameData.ShopItems) with the currency they are priced in.
	/// </summary>
	public interface IShopService
	{
		/// <summary>
		/// Why the current player can't buy this quantity of the shop item (a failed result), or a
		/// successful result with an empty Msg when it can.
		/// </summary>
		Result CanBuyItem(GameState gs, int shopItemId, int quantity);

		/// <summary>
		/// False when buying this quantity would go past the item's limit per character.
		/// </summary>
		bool CanGetMore(GameState gs, int shopItemId, int quantity);

		Result BuyShopItemComm(GameState gs, Command comm);
	}
}
