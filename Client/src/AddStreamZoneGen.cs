/*
 * Zone generator whose Generate does nothing beyond returning early when the game state or its
 * zone data is missing.
 */
using Domain;
using Domain.Rpg;
using Services;
using UnityEngine;

// AddStreamZoneGen
public class AddStreamZoneGen : IZoneGenerator
{
    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null)
        {
            return;
        }
    }
}
