/*
 * Handles "MoveAnimal": a result with animal data is passed to AnimalMovingService. A result
 * without it puts a message under the AnimalShow screen's NameMessage.
 */
using Domain;
using Domain.Vhorse;
using System;

namespace Services.Vhorse.Commands
{
    public class MoveAnimalHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "MoveAnimal";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || gs.fact == null || res == null)
            {
                return false;
            }
            var screenServ = gs.fact.GetInstance<IScreenService>();
            AnimalFull afull = res.Data as AnimalFull;
            // Missing data returns true after showing the message, which falls back to a default
            // when Msg is empty. The result's Ok flag is not checked on either path.
            if (afull == null || afull.Data == null)
            {
                if (String.IsNullOrEmpty(res.Msg))
                {
                    res.Msg = "Moving error";
                }
                screenServ.SetText(gs, "AnimalShow", "NameMessage", res.Msg, new string[0]);
                return true;
            }
            var aserv = gs.fact.GetInstance<AnimalMovingService>();
            // The moving service receives the data of the AnimalFull checked
            // above.
            aserv.MoveAnimal(gs, afull.Data);
            return res.Ok;
        }
    }
}
