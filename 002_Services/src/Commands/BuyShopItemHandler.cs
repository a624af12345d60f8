using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The server's answer to a purchase: what was bought, or why it was refused.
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
			gs.Message(res.Msg);
			return res.Ok;
		}
	}
}
