/*
 * Overrides generator-list adjustment with a no-op, so the list passes through unchanged.
 */
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using UnityEngine;

public class GenrpgUnityZoneGenService : UnityZoneGenService
{
    public override void AdjustGenlist(GameState gs, IList<IZoneGenerator> list)
    {
    }
    
}
