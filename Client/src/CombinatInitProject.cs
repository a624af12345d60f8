/*
 * On Awake, sets the game prefix to "Combinat" and then runs OnAwake; asset bundle setup does
 * nothing.
 */
using Domain;
using UnityEngine;

public class CombinatInitProject : InitProject
{
    public CombinatInitProject()
    {
    }

    void Awake()
    {
        BaseInit.GamePrefix = "Combinat";
		OnAwake();
    }

    public override void SetupAssetBundles()
    {

    }
}
