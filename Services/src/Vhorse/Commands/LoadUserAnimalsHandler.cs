/*
 * Opens the AnimalList screen with whatever data a "LoadUserAnimals" result carries, and returns
 * true for any non-null result, Ok or not.
 */
using Domain;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    public class LoadUserAnimalsHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "LoadUserAnimals";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || res == null)
                return false;
            var screenServ = gs.fact.GetInstance<IScreenService>();
            screenServ.ShowScreen(gs, "AnimalList", true, res.Data);
            return true;
        }
    }
}
