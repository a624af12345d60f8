/*
 * Shows the outcome of an "EnterEvent" result in the EventShow screen's ErrorText and returns the
 * result's Ok flag.
 */
using Domain;
using Domain.Rpg;
using System;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    public class EnterEventHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "EnterEvent";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || gs.fact== null || res == null)
            {
                return false;
            }
            string text = "";
            // The failure text is the result's message, or a default when it is empty. An Ok
            // result with null Data takes this branch yet still returns true.
            if (!res.Ok || res.Data == null)
            {
                text = res.Msg;
                if (String.IsNullOrEmpty(text))
                {
                    text = "Failed to enter event";
                }
            }
            else
            {
                text = "Event Entered";
            }
            var screenServ = gs.fact.GetInstance<IScreenService>();
            screenServ.SetText(gs, "EventShow", "ErrorText", text, new string[0]);
            return res.Ok;
        }
    }
}
