/*
 * Applies fixed render settings to every terrain in the TerrainGridSize square grid, covering
 * pixel error, basemap distance, and detail and tree distances, then flushes each terrain. Outside
 * WorldGenTest mode, detail density and detail distance are halved.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;

public class SetFinalTerrainDataZoneGen : IZoneGenerator
{
    public SetFinalTerrainDataZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null || gs.zd.terrains == null)
            return;

        for (int i = 0; i < gs.zd.TerrainGridSize; ++i)
        {
            for (int j = 0; j < gs.zd.TerrainGridSize; ++j)
            {
                SetOneTerrainData(gs, gs.zd.terrains[i, j] as Terrain);
            }
        }
    }

    public void SetOneTerrainData(GameState gs, Terrain terr)
    {
        if (gs == null || terr == null)
            return;
		
        terr.heightmapPixelError = 10;
		terr.basemapDistance = 1000;
		terr.detailObjectDensity = .75f;
		terr.detailObjectDistance = 200f; //how far away we can see terrain detail
		terr.treeBillboardDistance = 1000f;
		terr.treeCrossFadeLength = 0f;
		terr.treeDistance = 50f;
		terr.treeMaximumFullLODCount = 10;

        terr.terrainData = terr.terrainData; //Hack to refresh for terrain and terrainCollider

        // After halving, detail runs at 0.375 density out to 100 units.
        if (!UnityZoneGenService.WorldGenTest)
        {
            terr.detailObjectDensity *= .5f;
            terr.detailObjectDistance *= .5f;
        }

        // Flush comes last so that it takes in every setting above.
        terr.Flush();
	}
}
