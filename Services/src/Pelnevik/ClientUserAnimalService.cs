/*
 * Keeps the session's list of the user's full animal records in gs.fullAnimals. Callers can add or
 * replace an entry, remove one by id, or look one up by id. Adding an animal that is already
 * present replaces it at its old position instead of moving it to the end.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Common;
using Domain.Pelnevik;
using Domain.Vhorse;

namespace Services.Pelnevik
{
  public class ClientUserAnimalService : IService 
  {

    public bool AddMyFullAnimal(GameState gs, AnimalFull animal)
    {
        // Rejects any animal whose owner is not the current user.
        if (gs == null || animal == null || animal.Data == null || animal.Data.OwnerId != gs.user.DatabaseId)
        {
            return false;
        }
        
            // Example: with the list [A, B, C] and a new B, oldindex is 1. Removal leaves [A, C],
            // and the insert puts the new B back at 1.
            int oldindex = -1;
            if (gs.fullAnimals != null)
            {
                for (int i = 0; i < gs.fullAnimals.Count; i++)
                {
                    if (gs.fullAnimals[i].Data.Id == animal.Data.Id)
                    {
                        oldindex = i;
                        break;
                    }
                }
            }
            
            this.RemoveMyFullAnimalById(gs, animal.Data.Id);

            if (gs.fullAnimals == null)
            {
                gs.fullAnimals = new List<AnimalFull>();
            }

            // oldindex stays -1 for an animal not yet in the list, so it is appended.
            if (oldindex >= 0 && oldindex < gs.fullAnimals.Count)
            {
                gs.fullAnimals.Insert(oldindex, animal);
            }
            else
            {
                gs.fullAnimals.Add(animal);
            }
            return true;
        }

        public bool RemoveMyFullAnimalById(GameState gs, long animalId)
        {
            if (gs.fullAnimals == null)
            {
                return false;
            }
            // Stops at the first match, so only one entry with the id is removed.
            for (int i = 0; i < gs.fullAnimals.Count; i++)
            {
                if (gs.fullAnimals[i].Data != null && gs.fullAnimals[i].Data.Id == animalId)
                {
                    gs.fullAnimals.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        public AnimalFull GetMyFullAnimal(GameState gs, long animalId)
        {
            if (gs == null || gs.fullAnimals == null)
            {
                return null;
            }
            for (int i = 0; i < gs.fullAnimals.Count; i++)
            {
                if (gs.fullAnimals[i].Data != null && gs.fullAnimals[i].Data.Id == animalId)
                {
                    return gs.fullAnimals[i];
                }
            }
            return null;
        }
  }
}
