/*
 * Finalizes each generated monster only by creating its health bar, without calling the base
 * version. Monster art is loaded through the base implementation unchanged.
 */
using Domain;
using Domain.Rpg;
using UnityEngine;

public class GenrpgUnityMonsterGenService : UnityMonsterGenService
{
    public override void FinalizeMonster(GameState gs, IWorldMonster comp)
    {
        MonsterHealthBar.Create(gs, comp);
    }

    protected override void LoadArtInstance(GameState gs, FullMonsterGenData fmd)
    {
        base.LoadArtInstance(gs, fmd);
    }
}
