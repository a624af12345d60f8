using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The server's answer to a purchase: what was bought, or why it was refused. A purchase brings
	/// the server's balance of the currency paid (Data), which the client then keeps.
	/// </summary>
	public class BuyShopItemHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "BuyShopItem";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || res == null || string.IsNullOrEmpty(res.Msg))
			{
				return false;
			}
			CharacterCurrency balance = res.Data as CharacterCurrency;
			if (balance != null && gs.fact != null)
			{
				CurrencyService currServ = gs.fact.GetInstance<CurrencyService>();
				currServ.AddCurrency(gs, balance.CurrencyTypeId, balance.Quantity - currServ.GetQuantity(gs, balance.CurrencyTypeId), long.MinValue, 0, 0, 0, "BuyShopItem");
				gs.Dispatch("HUD");
			}
			gs.Message(res.Msg);
			return res.Ok;
		}
	}
}
