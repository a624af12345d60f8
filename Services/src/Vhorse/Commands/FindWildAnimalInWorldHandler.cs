/*
 * Handles "FindWildAnimalInWorld": the returned animal joins the client's own list only when its
 * OwnerId equals this user's DatabaseId. Whenever data is present, its monster is removed from the
 * room.
 */
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services.Vhorse.ClientServer;
using Services.Pelnevik;

namespace Services.Vhorse.Commands
{
    public class FindWildAnimalInWorldHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "FindWildAnimalInWorld";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || gs.user == null || gs.fact == null || res == null)
                return false;
            AnimalFull afull = res.Data as AnimalFull;
            // Missing animal data is not treated as failure: the handler returns true without
            // touching the room.
            if (afull == null || afull.Data == null)
            {
                return true;
            }
            if (afull.Data.OwnerId == gs.user.DatabaseId)
            {
                var useranimservice = gs.fact.GetInstance<ClientUserAnimalService>();
                useranimservice.AddMyFullAnimal(gs, afull);
            }
            Animal w = (Animal)afull.Data;
            VhorseGameRoom rm = gs.room as VhorseGameRoom;
            if (rm != null)
            {
                rm.RemoveAnimalById(gs, w.Id);
            }
            return res.Ok;
        }
    }
}
