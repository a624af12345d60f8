/*
 * Stores a "LoadCurrentUserAnimals" result as the game state's fullAnimals, then refreshes the
 * AnimalList screen with the "current" data key.
 */
using Domain;
using Domain.Vhorse;
using System.Collections.Generic;

namespace Services.Vhorse.Commands
{
    public class LoadCurrentUserAnimalsHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "LoadCurrentUserAnimals";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || gs.fact == null || res == null)
                return false;
            IList<AnimalFull> afs = res.Data as IList<AnimalFull>;
            // Data that is not an IList<AnimalFull> leaves the earlier fullAnimals in place, and
            // the screen is still refreshed.
            if (afs != null) {
                gs.fullAnimals = afs;
            }
            var screenServ = gs.fact.GetInstance<IScreenService>();
            screenServ.ShowScreenData(gs, "AnimalList", "current");
            return true;
        }
    }
}
