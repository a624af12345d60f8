/*
 * Sets up the player avatar using the base zone service unchanged.
 */
using Domain;
using Domain.Rpg;
using UnityEngine;

public class GenrpgUnityZoneService : UnityZoneService
{
    public override GameObject SetupPlayerAvatar(GameState gs)
    {
        return base.SetupPlayerAvatar(gs);
    }
}
