/*
 * Finishes world generation. It starts a coroutine that sends the zone bounds and locations as
 * commands, writes each terrain patch in the TerrainBlockCount by TerrainBlockCount grid to a byte
 * file, then shows the main menu, removes the loading screen and turns on the HUD background. Each
 * patch file packs 129 by 129 points at 9 bytes per point: a 16-bit height, four alpha bytes, a
 * zone id byte and a 16-bit object id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Domain;
using Domain.Rpg;
using Services;
using Common;

public class SaveGeneratedWorldZoneGen : IZoneGenerator
{
    public SaveGeneratedWorldZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.zoneType == null || gs.zd.terrainPatches == null || gs.zd.world == null)
            return;

        UnityGameState ugs = gs as UnityGameState;

        // The coroutine needs a UnityGameState; with any other GameState the commands are not
        // sent.
        if (ugs != null)
            ugs.StartCoroutine(DelaySendWorldSizes(gs));
			
        if (gs.zd.terrainPatches == null)
            return;

        for(int i = 0; i < gs.zd.world.TerrainBlockCount; ++i)
            for (int j = 0; j < gs.zd.world.TerrainBlockCount; ++j)
		        SaveOneTerrainPatch(gs, i, j);
		
        IScreenService ss = gs.fact.GetInstance<IScreenService>() as IScreenService;
        ss.ShowScreen(gs, "MainMenu", false);
        ss.RemoveScreen (gs, "Loading", false);
        ss.SetChildActive(gs, "HUD", "TwoDBG", true);
    }

    private System.Collections.IEnumerator DelaySendWorldSizes(GameState gs)
    {
        Command com = new Command() { Name = "UpdateZoneBounds" };

        IWorldService ws = gs.fact.GetInstance<IWorldService>() as IWorldService;

        com.Data = ws.GetBoundsStringFromWorld(gs, gs.zd.world);

        Debug.Log("DataLen 1: " + com.Data.ToString().Length);

        ClientCommandService cs = gs.fact.GetInstance<ClientCommandService>() as ClientCommandService;

        cs.GetData(gs, com, false);



        com = new Command() { Name = "UpdateZoneLocations" };
        com.Data = ws.GeLocationsStringFromWorld(gs);

        Debug.Log("DataLen 2: " + com.Data.ToString().Length);

        // Only the locations command waits one second; the bounds command goes out as soon as the
        // coroutine starts.
        yield return new WaitForSeconds(1f);
        cs.GetData(gs, com, false);
    }


    public void SaveOneTerrainPatch(GameState gs, int gx, int gy)
    {
        if (gs == null || gs.zd == null || gx < 0 || gy < 0 || gs.zd.terrainPatches == null || gs.zd.terrains == null || gs.zd.terrainData == null || gs.zd.heights == null || gs.zd.alphas == null)
            return;

        TerrainPatchData tpd = gs.zd.terrainPatches[gx,gy];

        if (tpd == null)
            return;

        // Patches not listed for any zone are not saved.
        if (tpd.ZoneIdList == null || tpd.ZoneIdList.Count < 1)
            return;

        string filename = TerrainPatchData.GetFilename(gs, tpd.WorldId, tpd.X, tpd.Y);
        byte[] bytes = new byte[gs.zd.GetPatchFilesize(gs)];

        // Patches start 128 points apart but span 129, so neighbours share their edge row and
        // column.
        int starty = gy * 128;
        int startx = gx * 128;

        int numObjects = 0;

        int cur = 0;

        ushort bitsUp = 0;
        ushort bitsObj = 0;

		for (int y = 0; y < 129; ++y)
		{
			for (int x = 0; x < 129; ++x)
			{
                // Heights are scaled by 32768 and written low byte first: 0.5 gives 16384, stored
                // as 0x00 then 0x40.
                bitsUp = (ushort)((gs.zd.heights[y + starty, x + startx]) * 32768);
                bytes[cur++] = (byte)bitsUp;
                bytes[cur++] = (byte)(bitsUp >> 8);
            }
		}

		for (int y = 0; y < 129; ++y)
		{
			for (int x = 0; x < 129; ++x)
			{
				for (int j = 0; j < 4; ++j)
				{
                    // Only alpha channels 0 to 3 are saved, each scaled to 0..255.
                    bytes[cur++] = (byte)(gs.zd.alphas[y + starty, x + startx, j] * 255);
				}
			}
		}

        for (int z = 0; z < 129; ++z)
        {
            for (int x = 0; x < 129; ++x)
            {
                // Zone ids keep only their low byte.
                bytes[cur++] = (byte)gs.zd.worldZoneIds[z + starty, x + startx];
            }
        }

        for (int x = 0; x < 129; ++x)
        {
	        for (int y = 0; y < 129; ++y)
	        {
                // Object ids are written low byte first, and here the array's first index is
                // offset by startx.
                bitsObj = (ushort)(gs.zd.worldObjects[x + startx, y + starty]);
                bytes[cur++] = (byte)bitsObj;
                bytes[cur++] = (byte)(bitsObj >> 8);

                if (bitsObj > 30000 && bitsObj < 31000)
                {
                    ++numObjects;
                }
	        }
        }

		LocalRepository<TerrainPatchData> terRepo = gs.repoFact.Find<TerrainPatchData>() as LocalRepository<TerrainPatchData>;

        // Without a LocalRepository that has a StringRepo, the bytes are built but not written.
        if (terRepo != null && terRepo.StringRepo != null)
        {
            terRepo.StringRepo.SaveBytes(filename, bytes);
        }
    }
}
