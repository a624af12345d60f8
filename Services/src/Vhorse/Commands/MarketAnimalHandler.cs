/*
 * Handles "MarketAnimal" results by showing any message on the AnimalShow screen.
 */
using Domain;

namespace Services.Vhorse.Commands
{
    public class MarketAnimalHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "MarketAnimal";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || res == null)
                return false;
            var screenServ = gs.fact.GetInstance<IScreenService>();
            // Any message other than the empty string counts as an error: it is shown with a
            // leading space, and the handler returns false even when the result is Ok.
            if (res.Msg != "")
            {
                screenServ.SetText(gs, "AnimalShow", "ErrorText", " " + res.Msg, new string[0]);
                return false;
            }
            return res.Ok;
        }
    }
}
