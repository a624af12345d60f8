/*
 * Sets the environment to "Live" and the game prefix to "Combinat" before the base Awake runs.
 */
using Domain;
using UnityEngine;

public class CombinatLiveLoad : BaseLoad
{
    public CombinatLiveLoad()
    {
    }

    public override void Awake()
    {
        BaseInit.Env = "Live";
        BaseInit.GamePrefix = "Combinat";
        base.Awake();
    }
}
