/*
 * Lifts low terrain so nothing sits far below the lowest road, and raises the zone's outer band
 * toward road level. Heights are normalized, so world-unit offsets are divided by size.Y:
 * flattenHeight is half a unit above the lowest road height, and besideHeight is four units below
 * flattenHeight. The first pass covers the whole map and the second covers only the edge band.
 */
using System;
using System.Linq;
using UnityEngine;
using Domain;
using Domain.Rpg;

public class RaiseOuterEdgeZoneGen : IZoneGenerator
{
    public RaiseOuterEdgeZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null)
            return;

        float toSubtract = 4f / gs.zd.size.Y;

        float flattenHeight = gs.zd.GetMinRoadHeight(gs) + 0.5f / gs.zd.size.Y;

        float besideHeight = flattenHeight - toSubtract;


        int buffer = 6;

        // Any height below besideHeight ends at exactly besideHeight.
        for (int x = 0; x < gs.zd.hwid; ++x)
        {
            for (int y = 0; y < gs.zd.hhgt; ++y)
            {
                if (gs.zd.heights[x, y] < besideHeight)
                {
                    float toAdd = besideHeight - gs.zd.heights[x, y];

                    toAdd = 0f;

                    gs.zd.heights[x, y] = besideHeight - toAdd;
                }
            }
        }

        // With a ZoneEdgePercent of 0.1, cells whose x or y fraction is under 0.1 or over 0.9 form
        // the band.
        float edgeThreshold = 1f * gs.zd.ZoneEdgePercent;

        for (int x = 0; x < gs.zd.hwid; ++x)
        {
            float xp = 1f * x / gs.zd.hwid;

            for (int y = 0; y < gs.zd.hhgt; ++y)
            {
                float yp = 1f * y / gs.zd.hhgt;

                if (!(xp < edgeThreshold || xp > 1f - edgeThreshold || yp < edgeThreshold || yp > 1f - edgeThreshold))
                    continue;

                if (gs.zd.heights[x, y] < flattenHeight)
                {
                    float distTrue = 1f - MathUtils.GetSmoothScalePercent(buffer / 3f, buffer, gs.zd.GetDistanceToRoad(x,y));

                    // Distance to the road sets the lift: scale reaches 1 once distTrue is 1/8,
                    // and a distTrue of 0.05 gives 0.4.
                    float scale = Mathf.Min(1f, 8f * distTrue);

                    // At a scale of 1 the height lands 0.1 units above flattenHeight.
                    gs.zd.heights[x, y] += (flattenHeight - gs.zd.heights[x, y] + 0.1f / gs.zd.size.Y) * scale;
                }
                else if (gs.zd.heights[x, y] < besideHeight)
                {
                    float minEdgeP = xp;

                    if (yp < minEdgeP)
                        minEdgeP = yp;

                    if (1 - xp < minEdgeP)
                        minEdgeP = 1 - xp;

                    if (1 - yp < minEdgeP)
                        minEdgeP = 1 - yp;

                    float percent = Math.Min(.5f, (edgeThreshold - minEdgeP) / edgeThreshold * 1.0f);

                    float diff = besideHeight - gs.zd.heights[x, y];

                    float newHeight = besideHeight + diff / 4;

                    float diffToNewHeight = newHeight - gs.zd.heights[x, y];

                    gs.zd.heights[x, y] += diffToNewHeight * percent;
                }
            }
        }
    }
}
