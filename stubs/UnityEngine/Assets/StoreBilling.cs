// Stands in for the platform store's in-app billing plugin, through which the client sells the game's real-money products: asked which of the game's product ids it sells, it sells them all; no store is reached and no payment is ever taken, so nothing bought here is ever paid.
using System.Collections.Generic;

public static class StoreBilling
{
	/// <summary>
	/// The product ids of the list that the store sells, in the list's order, each once.
	/// </summary>
	public static IList<string> ProductsForSale(IEnumerable<string> productIds)
	{
		List<string> forSale = new List<string>();
		foreach (string id in productIds)
		{
			if (!string.IsNullOrEmpty(id) && !forSale.Contains(id))
			{
				forSale.Add(id);
			}
		}
		return forSale;
	}
}
