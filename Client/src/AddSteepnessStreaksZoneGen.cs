/*
 * Scans interior heightmap cells when cleft dirt is enabled and counts those whose steepness lies
 * in a narrow band just above the texture threshold. It skips cells inside the edge band, cells
 * below the minimum road height and cells that already carry weight in alpha channel 2. The count
 * is kept in a local variable.
 */
using Domain;
using Domain.Rpg;
using Services;
using UnityEngine;

// AddSteepnessStreaksZoneGen
public class AddSteepnessStreaksZoneGen : IZoneGenerator
{
    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null)
        {
            return;
        }
        // Depends on AddSteepnessSplatsZoneGen having run first, since that generator sets
        // UseCleftDirt.
        if (!gs.zd.UseCleftDirt)
        {
            return;
        }
        int awid = gs.zd.awid;
        int ahgt = gs.zd.ahgt;
        float[,,] alphas = gs.zd.alphas;
        IZoneGenService instance = gs.fact.GetInstance<IZoneGenService>();
        // Margin in alpha-map cells, excluded on all four sides: the zone edge percentage of awid
        // plus the wall hill width.
        int edge = (int)(gs.zd.ZoneEdgePercent * gs.zd.awid + instance.GetWallHillWidth(gs));
        float minRoadHeight = gs.zd.GetMinRoadHeight(gs);
        int streakCount = 0;
        for (int i = edge; i < awid - edge; i++)
        {
            for (int j = edge; j < ahgt - edge; j++)
            {
                float relX = 1f * i / (float)gs.zd.hwid;
                float relY = 1f * j / (float)gs.zd.hhgt;
                if (gs.zd.heights[i, j] < minRoadHeight)
                {
                    continue;
                }
                float steepness = gs.zd.GetSteepness(j, i);
                float existingAlpha = alphas[i, j, 2];
                if (existingAlpha > 0f)
                {
                    continue;
                }
                // The accepted band runs from threshold + 0.05 to threshold + 0.17, inclusive.
                if (steepness >= gs.zd.MinSteepnessForTexture && steepness >= gs.zd.MinSteepnessForTexture + 0.05f && steepness <= gs.zd.MinSteepnessForTexture + 0.17f)
                {
                    streakCount++;
                }
            }
        }
    }
}
