/*
 * Shows the event entries of a "LoadAnimalEvents" result on the AnimalEvents screen.
 */
using Domain;
using Domain.Vhorse;
using System.Collections.Generic;

namespace Services.Vhorse.Commands
{
    public class LoadAnimalEventsHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "LoadAnimalEvents";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || gs.fact == null || res == null)
                return false;
            // Data that is not an IList<EventEntry> reaches the screen as null, and the handler
            // still returns true.
            var list = res.Data as IList<EventEntry>;
            var screenServ = gs.fact.GetInstance<IScreenService>();
            screenServ.ShowScreen(gs, "AnimalEvents", true, list);
            return true;
        }
    }
}
