/*
 * Applies the heights array through the zone-gen service, then sets HaveSetHeights to record that
 * this was done.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;

public class SetFinalTerrainHeightsZoneGen : IZoneGenerator
{
    public SetFinalTerrainHeightsZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null)
            return;

		IZoneGenService zoneGenServ = gs.fact.GetInstance<IZoneGenService>();

        zoneGenServ.SetAllHeightmaps(gs, gs.zd.heights);

        gs.zd.HaveSetHeights = true;
    }
}
