/*
 * Generate only checks for null input and returns, so this step changes nothing.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;

public class SetFinalRenderSettingsZoneGen : IZoneGenerator
{
    public SetFinalRenderSettingsZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null)
            return;
    }
}
