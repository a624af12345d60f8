/*
 * Handles "ReleaseAnimal": a message is shown as an error on AnimalShow. Otherwise the released
 * animal is removed from the client's own animals by Id and a success text is shown.
 */
using Domain;
using Domain.Vhorse;
using Services.Pelnevik;

namespace Services.Vhorse.Commands
{
    public class ReleaseAnimalHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "ReleaseAnimal";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || gs.fact == null || res == null)
            {
                return false;
            }
            var screenServ = gs.fact.GetInstance<IScreenService>();
            // Only an exactly empty message means success. The Ok flag does not choose the branch,
            // but it is what the handler returns.
            if (res.Msg != "")
            {
                screenServ.SetText(gs, "AnimalShow", "ErrorText", " " + res.Msg, new string[0]);
            }
            else
            {
                Animal aresult = res.Data as Animal;
                if (aresult != null)
                {
                    var clientAnimServ = gs.fact.GetInstance<ClientUserAnimalService>();
                    clientAnimServ.RemoveMyFullAnimalById(gs, aresult.Id);
                }
                screenServ.SetText(gs, "AnimalShow", "ErrorText", "Animal Released!", new string[0]);
            }
            return res.Ok;
        }
    }
}
