using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// The real-money products the store offers.
	/// </summary>
	public interface IMonetizationService
	{
		IList<MonetizationItem> GetProducts(GameState gs);

		bool CanBuyItem(GameState gs, string productId);
	}
}
