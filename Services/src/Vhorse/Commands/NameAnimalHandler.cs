/*
 * Handles "NameAnimal": the returned animal data and its Name go to AnimalNamingService. A result
 * without data shows a message under AnimalShow's NameMessage.
 */
using Domain;
using Domain.Vhorse;
using System;

namespace Services.Vhorse.Commands
{
    public class NameAnimalHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "NameAnimal";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || gs.fact == null || res == null)
            {
                return false;
            }
            var screenServ = gs.fact.GetInstance<IScreenService>();
            AnimalFull afull = res.Data as AnimalFull;
            // This path returns true whatever the Ok flag, and the message gets a default when the
            // result gave none.
            if (afull == null || afull.Data == null)
            {
                if (String.IsNullOrEmpty(res.Msg))
                {
                    res.Msg = "Naming error";
                }
                screenServ.SetText(gs, "AnimalShow", "NameMessage", res.Msg, new string[0]);
                return true;
            }
            // The new name comes from the returned record. The naming service receives the
            // record's inner animal data.
            String name = afull.Data.Name;
            var aserv = gs.fact.GetInstance<AnimalNamingService>();
            aserv.NameAnimal(gs, afull.Data, name);
            // Returns the result's Ok flag, so a result that is not Ok but still carries data is
            // passed to the naming service and then returns false.
            return res.Ok;
        }
    }
}
