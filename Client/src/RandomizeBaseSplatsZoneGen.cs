/*
 * Generate has an empty body, so this step changes nothing.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;

public class RandomizeBaseSplatsZoneGen : IZoneGenerator
{
    public RandomizeBaseSplatsZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
	}
}
