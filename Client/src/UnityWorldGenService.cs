/*
 * Unity-side world generator that keeps the base WorldGenService behaviour and overrides
 * FixUpOtherData with an empty body.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;
using Services.Rpg;

public class UnityWorldGenService : WorldGenService {

    #region Constructors

    public UnityWorldGenService() {
    }
    #endregion

    #region Methods

    protected override void FixUpOtherData(GameState gs) {
    }
    #endregion
}
