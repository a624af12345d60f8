/*
 * Handles "FindWildAnimal". A successful result with an AnimalFull is added to the user's animals
 * and shown on the AnimalShow screen, and the room's world copy of the animal is given the
 * returned Id. An Ok result without data puts an error on PlayerShow.
 */
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services.Vhorse.ClientServer;
using System;
using Services.Pelnevik;

namespace Services.Vhorse.Commands
{
    public class FindWildAnimalHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "FindWildAnimal";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || res == null)
                return false;
            if (!res.Ok)
            {
                return false;
            }
            var screenServ = gs.fact.GetInstance<IScreenService>();
            AnimalFull afull = res.Data as AnimalFull;
            if (afull == null || afull.Data == null)
            {
                if (String.IsNullOrEmpty(res.Msg))
                {
                    res.Msg = "Error on creating animal";
                }
                screenServ.SetText(gs, "PlayerShow", "ErrorText", res.Msg, new string[0]);
                return true;
            }
            var useranimservice = gs.fact.GetInstance<ClientUserAnimalService>();
            useranimservice.AddMyFullAnimal(gs, afull);
            screenServ.ShowScreen(gs, "AnimalShow", true, afull);
            VhorseGameRoom rm = gs.room as VhorseGameRoom;
            if (rm != null)
            {
                // The result message carries the old world-animal id as text. If it does not
                // parse, oldId stays 0 and ReplaceAnimalId re-ids any world animal whose Id is 0.
                long oldId = 0;
                long.TryParse(res.Msg, out oldId);
                rm.ReplaceAnimalId(gs, oldId, afull.Data.Id);
            }
            return res.Ok;
        }
    }
}
