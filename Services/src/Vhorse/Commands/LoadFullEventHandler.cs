/*
 * Opens the EventShow screen with the data of a successful "LoadFullEvent" result.
 */
using Domain;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    public class LoadFullEventHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "LoadFullEvent";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || res == null)
                return false;
            // A result that is not Ok returns false without opening the screen.
            if (!res.Ok)
            {
                return false;
            }
            var screenServ = gs.fact.GetInstance<IScreenService>();
            screenServ.ShowScreen(gs, "EventShow", true, res.Data);
            return res.Ok;
        }
    }
}
