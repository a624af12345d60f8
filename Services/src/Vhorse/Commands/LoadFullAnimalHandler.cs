/*
 * For a successful "LoadFullAnimal" result, adds the AnimalFull to the client's own animals and
 * opens the AnimalShow screen with it.
 */
using Domain;
using Domain.Vhorse;
using Services.Pelnevik;

namespace Services.Vhorse.Commands
{
    public class LoadFullAnimalHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "LoadFullAnimal";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || res == null)
                return false;
            // A failed result returns false and shows nothing. On success, Data is handed on as
            // AnimalFull, which is null when Data has another type.
            if (!res.Ok)
            {
                return false;
            }
            AnimalFull afull = res.Data as AnimalFull;
            var useranimservice = gs.fact.GetInstance<ClientUserAnimalService>();
            useranimservice.AddMyFullAnimal(gs, (res.Data as AnimalFull));
            var screenServ = gs.fact.GetInstance<IScreenService>();
            screenServ.ShowScreen(gs, "AnimalShow", true, res.Data);
            return res.Ok;
        }
    }
}
