/*
 * Narrows the base service's products to the ones the platform store reports as for sale, keeping
 * the base order.
 */
#region

using System.Collections.Generic;
using Domain;
using Services;

#endregion

public class UnityMonetizationService : BaseMonetizationService
{
    public UnityMonetizationService()
    {

    }

    /// <summary>
    /// The products of the game data that the platform store sells.
    /// </summary>
    public override IList<MonetizationItem> GetProducts(GameState gs)
    {
        var result = new List<MonetizationItem>();

        // Missing game state, data or item list gives an empty list without asking the store.
        if (gs == null || gs.data == null || gs.data.MonetizationItems == null)
        {
            return result;
        }

        IList<MonetizationItem> products = base.GetProducts(gs);
        var ids = new List<string>();
        foreach (MonetizationItem item in products)
        {
            ids.Add(item.ProductId);
        }
        // The store is asked once with every id; an item stays only if its id is returned, so base
        // A, B, C with store C, A gives A, C.
        IList<string> forSale = StoreBilling.ProductsForSale(ids);
        foreach (MonetizationItem item in products)
        {
            if (forSale.Contains(item.ProductId))
            {
                result.Add(item);
            }
        }

        return result;
    }
}
