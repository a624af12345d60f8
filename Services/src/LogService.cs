/*
 * Writes player actions and economy records to the state's log, one line per record, starting with
 * the record kind and the user's id.
 */
using Domain;

namespace Services
{
    /// <summary>
    /// The default log service: each record goes to the state's log as one line.
    /// </summary>
    public class LogService : ILogService, IService
    {
        public virtual void AddPlayerActionLog(GameState gs, string action, string val, bool actionvalIsPartition = false, bool immediateWrite = false)
        {
            if (gs == null) return;
            // For user id "u1", action "Buy" and value "7", the line is "Action u1 Buy 7".
            gs.Log("Action " + GetUserId(gs) + " " + action + " " + val);
        }

        public virtual void ExternalLog(GameState gs, int etype, int ekey, long quant, int currencyTypeId, long currencyPrice, string action, bool immediateWrite = false)
        {
            if (gs == null) return;
            gs.Log("External " + GetUserId(gs) + " " + action + " entity " + etype + "/" + ekey + " x" + quant + " currency " + currencyTypeId + " " + currencyPrice);
        }

        public virtual void InternalLog(GameState gs, int etype, int ekey, long quant, int currencyTypeId, long currencyPrice, string action, bool immediateWrite = false)
        {
            if (gs == null) return;
            gs.Log("Internal " + GetUserId(gs) + " " + action + " entity " + etype + "/" + ekey + " x" + quant + " currency " + currencyTypeId + " " + currencyPrice);
        }

        protected string GetUserId(GameState gs)
        {
            // Without a user the id is empty, so the line has two spaces after its kind.
            return gs.user != null ? gs.user.Id : "";
        }
    }
}
