/*
 * Makes underwater ground shallower: heights more than half a unit under WaterHeight keep only a
 * third of their depth below that line.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;

public class RaiseUnderwaterTerrainZoneGen : IZoneGenerator
{
    public RaiseUnderwaterTerrainZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null)
            return;

        float minHeight = (gs.zd.WaterHeight - 0.5f) / gs.zd.size.Y;

        for (int x = 0; x < gs.zd.hwid; ++x)
        {
	        for (int y = 0; y < gs.zd.hhgt; ++y)
	        {
                // For example, 0.03 below minHeight becomes 0.01 below.
                if (gs.zd.heights[x, y] < minHeight)
                    gs.zd.heights[x, y] = minHeight - (minHeight - gs.zd.heights[x, y]) / 3f;
	        }
        }
    }
}
