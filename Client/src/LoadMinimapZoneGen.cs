using System;
using Domain;
using Domain.Rpg;
using UnityEngine;

//Safe post-load method for the client when we are generating a world from a zone for our client, but we have no server present
public class LoadMinimapZoneGen : IZoneGenerator
{
    public void Generate(GameState gs)
    {
        if (gs == null || gs.world == null)
            return;

        // Any failure is only logged, so the remaining zone setup still runs.
        try
        {
            UnityStringRepository sr = new UnityStringRepository();
            byte[] bytes = sr.LoadBytes(ZoneGenData.GetMinimapFilename(gs.world.Id));
            if (bytes != null)
            {
                // The 2x2 size is a placeholder; LoadImage resizes the texture to the image.
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                CreateMinimapZoneGen minimapGen = new CreateMinimapZoneGen();
                minimapGen.ShowMinimap(gs, tex);
            }
        }
        catch (Exception ex)
        {
            gs.Log("Failed to load minimap: " + ex.Message);
        }
    }
}
