/*
 * For an Ok "TakeAnimalTurn" result, shows any message in the TakeTurn screen's ErrorText; a
 * failed result returns false.
 */
using Domain;
using Domain.Rpg;
using System;

namespace Services.Vhorse.Commands
{
    public class TakeAnimalTurnHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "TakeAnimalTurn";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || res == null)
                return false;
            if (!res.Ok) {
                return false;
            }
            // An Ok result with an empty message leaves the screen text unchanged.
            if (!String.IsNullOrEmpty(res.Msg)) {
              var screenServ = gs.fact.GetInstance<IScreenService>();
              screenServ.SetText(gs, "TakeTurn", "ErrorText", res.Msg, new string[0]);
            }
            return res.Ok;
        }
    }
}
