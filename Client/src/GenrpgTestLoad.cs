/*
 * Selects the Test environment and Genrpg prefix before loading the main scene.
 */
using Domain;
using UnityEngine;

public class GenrpgTestLoad : BaseLoad
{
    public override void Awake()
    {
        BaseInit.Env = "Test";
        BaseInit.GamePrefix = "Genrpg";
        base.Awake();
    }
}
