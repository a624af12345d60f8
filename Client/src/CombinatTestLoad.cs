/*
 * Sets the environment to "Test" and the game prefix to "Combinat" before the base Awake runs.
 */
using Domain;
using UnityEngine;

public class CombinatTestLoad : BaseLoad
{
    public CombinatTestLoad()
    {
    }

    public override void Awake()
    {
        BaseInit.Env = "Test";
        BaseInit.GamePrefix = "Combinat";
        base.Awake();
    }
}
