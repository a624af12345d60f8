/*
 * Turns the "CreateEvent" result into a status line in the EventCreate screen's ErrorText and
 * returns the result's Ok flag.
 */
using Domain;
using Domain.Rpg;
using System;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    public class CreateEventHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "CreateEvent";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || res == null)
                return false;
            string text = "";
            // A result counts as failed when it is not Ok or carries no data, so an Ok result with
            // null Data still shows the failure text but returns true.
            if (!res.Ok || res.Data == null)
            {
                text = res.Msg;
                if (String.IsNullOrEmpty(text))
                {
                    text = "Failed to create event";
                }
            }
            else
            {
                text = "Event created";
            }
            var screenServ = gs.fact.GetInstance<IScreenService>();
            screenServ.SetText(gs, "EventCreate", "ErrorText", text, new string[0]);
            return res.Ok;
        }
    }
}
