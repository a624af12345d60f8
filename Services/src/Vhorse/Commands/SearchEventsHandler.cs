/*
 * Opens the EventList screen with the events of a "SearchEvents" result.
 */
using Domain;
using Domain.Rpg;
using System.Collections.Generic;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    public class SearchEventsHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "SearchEvents";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || gs.fact == null || res == null)
                return false;
            // Data that is not an IList<Event> reaches the screen as null, and the handler returns
            // true either way.
            var list = res.Data as IList<Event>;
            var screenServ = gs.fact.GetInstance<IScreenService>();
            screenServ.ShowScreen(gs, "EventList", true, list);
            return true;
        }
    }
}
