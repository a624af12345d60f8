/*
 * Handles the "BreedAnimals" result. A successful result with an AnimalFull adds the new animal to
 * the user's client-side list and reports success on the AnimalBreed screen. A successful result
 * without animal data reports an error there instead.
 */
using Domain;
using Domain.Vhorse;
using System;
using Services.Pelnevik;

namespace Services.Vhorse.Commands
{
    public class BreedAnimalsHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "BreedAnimals";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || res == null)
                return false;
            // A failed result returns false without any screen text.
            if (!res.Ok)
            {
                return false;
            }
            var screenServ = gs.fact.GetInstance<IScreenService>();
            AnimalFull afull = res.Data as AnimalFull;
            // An Ok result lacking animal data still returns true after the error text, which
            // falls back to a default when Msg is empty.
            if (afull == null || afull.Data == null)
            {
                if (String.IsNullOrEmpty(res.Msg))
                {
                    res.Msg = "Error on creating animal";
                }
                screenServ.SetText(gs, "AnimalBreed", "ErrorText", res.Msg, new string[0]);
                return true;
            }
            var useranimservice = gs.fact.GetInstance<ClientUserAnimalService>();
            useranimservice.AddMyFullAnimal(gs, afull);

            var mother = useranimservice.GetMyFullAnimal(gs, afull.Data.MotherId);
            screenServ.SetText(gs, "AnimalBreed", "ErrorText", "Animals succesfully bred!", new string[0]);
            return res.Ok;
        }
    }
}
