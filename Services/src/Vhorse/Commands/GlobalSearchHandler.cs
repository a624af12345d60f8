/*
 * Shows a "GlobalSearch" result on the AnimalList screen and returns true for any non-null result.
 */
using Domain;
using Domain.Vhorse;
using System.Collections.Generic;

namespace Services.Vhorse.Commands
{
    public class GlobalSearchHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "GlobalSearch";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || res == null)
                return false;
            var screenServ = gs.fact.GetInstance<IScreenService>();
            // Anything other than an animal list, null included, is replaced on the result itself
            // by the string "none" before the screen is shown.
            if (res.Data is IList<Animal>)
            {
                screenServ.ShowScreen(gs, "AnimalList", true, res.Data);
            }
            else
            {
                res.Data = "none";
                screenServ.ShowScreen(gs, "AnimalList", true, res.Data);
            }
            return true;
        }
    }
}
