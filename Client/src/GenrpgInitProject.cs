/*
 * Sets the game prefix to Genrpg before shared init; asset-bundle setup does nothing.
 */
using UnityEngine;

public class GenrpgInitProject : InitProject
{
    void Awake()
    {
        BaseInit.GamePrefix = "Genrpg";
        OnAwake();
    }

    public override void SetupAssetBundles()
    {
    }
}
