using Domain;

namespace Services.Commands
{
    /// <summary>
    /// Applies a currency change the server made (Data: the currency type and the change) to the
    /// client's own state, unless the result is marked NoAddCurrency.
    /// </summary>
    public class AddCurrencyHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "AddCurrency";
        }

        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || gs.fact == null || res == null || !res.Ok) return false;
            if (res.Msg == CurrencyService.NoAddCurrency) return false;
            CharacterCurrency change = res.Data as CharacterCurrency;
            if (change == null) return false;
            CurrencyService currServ = gs.fact.GetInstance<CurrencyService>();
            bool ok = currServ.AddCurrency(gs, change.CurrencyTypeId, change.Quantity, long.MinValue, 0, 0, change.Quantity, "AddCurrency");
            gs.Dispatch("HUD");
            return ok;
        }
    }
}
