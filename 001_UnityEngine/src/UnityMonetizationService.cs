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
    /// Always returns an empty list, whatever the state contains.
    /// </summary>
    public override IList<MonetizationItem> GetProducts(GameState gs)
    {
        var result = new List<MonetizationItem>();

        if (gs == null || gs.data == null || gs.data.MonetizationItems == null)
        {
            return result;
        }

        return result;
    }
}
