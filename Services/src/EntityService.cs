using Domain;

namespace Services
{
    /// <summary>
    /// Hands out rewards named by entity type and key.
    /// </summary>
    public class EntityService : IService
    {
        public const int CurrencyEntityTypeId = 1;

        /// <summary>
        /// Entity type 1 is a currency, entityKey its currency type. Other types are not given
        /// here and return false.
        /// </summary>
        public virtual bool GiveReward(GameState gs, int entityTypeId, int entityKey, long quantity, bool sendUpdate)
        {
            if (gs == null || gs.fact == null || quantity <= 0) return false;
            if (entityTypeId == CurrencyEntityTypeId)
            {
                CurrencyService currServ = gs.fact.GetInstance<CurrencyService>();
                return currServ.AddCurrency(gs, entityKey, quantity, 0, entityTypeId, entityKey, quantity, "Reward", false, false, sendUpdate, "");
            }
            return false;
        }
    }
}
