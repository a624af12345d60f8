/*
 * Handles "RideAnimal": the returned monster generation data replaces the avatar through
 * IMonsterGenService. When the ridden animal belongs to this user, the character's
 * CurrentRidingAnimalId is set to it.
 */
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    public class RideAnimalHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "RideAnimal";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || gs.fact == null || res == null)
            {
                return false;
            }
            VhorseMonsterGenData vmgd = res.Data as VhorseMonsterGenData;
            // Without generation data, or without an animal on it, nothing changes and false is
            // returned.
            if (vmgd == null || vmgd.Animal == null)
            {
                return false;
            }
            IMonsterGenService mgServ = gs.fact.GetInstance<IMonsterGenService>();
            mgServ.ReplaceAvatar(gs, vmgd);
            // Another user's animal still replaces the avatar, but the riding id is left alone.
            if (gs.user != null && vmgd.Animal.OwnerId == gs.user.DatabaseId)
            {
                VhorseCharacter ch = gs.ch as VhorseCharacter;
                if (ch != null)
                {
                    ch.CurrentRidingAnimalId = vmgd.Animal.Id;
                }
                gs.ch = ch;
            }
            return true;
        }
    }
}
