/*
 * Applies the finished alpha array through the zone-gen service, then sets HaveSetAlphaSplats to
 * record that this was done.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;

public class SetFinalSplatmapsZoneGen : IZoneGenerator
{
    public SetFinalSplatmapsZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null)
            return;

		IZoneGenService zoneGenServ = gs.fact.GetInstance<IZoneGenService>();

        zoneGenServ.SetAllAlphamaps(gs, gs.zd.alphas);

        gs.zd.HaveSetAlphaSplats = true;
    }
}
