/*
 * For an Ok "RemoveFullAnimal" result, passes the returned AnimalFull to
 * ClientUserAnimalService.AddMyFullAnimal and returns true; a failed result returns false.
 */
using Domain;
using Domain.Vhorse;
using Services.Pelnevik;

namespace Services.Vhorse.Commands
{
    public class RemoveFullAnimalHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "RemoveFullAnimal";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || res == null)
                return false;
            if (!res.Ok)
            {
                return false;
            }
            var useranimservice = gs.fact.GetInstance<ClientUserAnimalService>();
            useranimservice.AddMyFullAnimal(gs, (res.Data as AnimalFull));
            return res.Ok;
        }
    }
}
