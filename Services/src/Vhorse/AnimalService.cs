/*
 * Turns experience into a level as floor(sqrt(Exp / 10)) + 1. For example, Exp 250 gives level 6.
 * Missing input yields level 1.
 */
using System;
using Domain;
using Domain.Vhorse;

namespace Services.Vhorse
{
    public class AnimalService : IAnimalService
    {
        #region GetLevel

        public int GetLevel(GameState gs, Animal a)
        {
            if (gs == null || a == null)
            {
                return 1;
            }

            int level = (int)(Math.Sqrt(a.Exp / 10) + 1);

            return level;
        } 
        #endregion
    }
}
