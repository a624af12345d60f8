using System.Collections.Generic;
using Domain;

namespace Services
{
	/// <summary>
	/// The real-money products of the game data. Buying goes through the platform's store; this
	/// only says what is offered and whether the player may start a purchase.
	/// </summary>
	public class BaseMonetizationService : IMonetizationService, IService
	{
		public virtual IList<MonetizationItem> GetProducts(GameState gs)
		{
			List<MonetizationItem> list = new List<MonetizationItem>();
			if (gs == null || gs.data == null || gs.data.MonetizationItems == null)
			{
				return list;
			}
			foreach (MonetizationItem item in gs.data.MonetizationItems)
			{
				if (item != null && !string.IsNullOrEmpty(item.ProductId))
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// A signed-in player may buy a product the store offers.
		/// </summary>
		public virtual bool CanBuyItem(GameState gs, string productId)
		{
			if (gs == null || gs.user == null || string.IsNullOrEmpty(productId))
			{
				return false;
			}
			foreach (MonetizationItem item in GetProducts(gs))
			{
				if (item.ProductId == productId)
				{
					return true;
				}
			}
			return false;
		}
	}
}
