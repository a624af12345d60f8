/*
 * Writes the message of a "RemoveGuildAnimal" result into the GuildAnimals screen's ErrorText when
 * there is one.
 */
using Domain;
using Domain.Vhorse;
using System;

namespace Services.Vhorse.Commands
{
    public class RemoveGuildAnimalHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "RemoveGuildAnimal";
        }
        /// <summary>
        /// Returns true for every non-null result, whether or not it is Ok.
        /// </summary>
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || gs.fact == null || res == null)
            {
                return false;
            }
            var screenServ = gs.fact.GetInstance<IScreenService>();
            VhorseGuildAnimal vga = res.Data as VhorseGuildAnimal;
            if (!String.IsNullOrEmpty(res.Msg))
            {
                screenServ.SetText(gs, "GuildAnimals", "ErrorText", res.Msg, new string[0]);
            }
            return true;
        }
    }
}
