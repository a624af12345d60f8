/*
 * Selects the Live environment and Genrpg prefix before loading the main scene.
 */
using Domain;
using UnityEngine;

public class GenrpgLiveLoad : BaseLoad
{
    public override void Awake()
    {
        BaseInit.Env = "Live";
        BaseInit.GamePrefix = "Genrpg";
        base.Awake();
    }
}
