/*
 * Extends the world monster so that clicking it opens the "AnimalShow" screen for the Animal in
 * its Vhorse generation data. The click does nothing without a game state, user, factory,
 * generation data or Animal.
 */
using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services;

public class VhorseWorldMonster : UnityWorldMonster {
    public Animal AnimalData;
    public VhorseCharacterPublicView Viewingchar;

    private void OnDestroy() {
    }

    public override void OnClick() {
        if ((gs == null) || (gs.user == null) || (gs.fact == null) || (GenData == null)) {
            return;
        }
        var monGenData = GenData as VhorseMonsterGenData;
        if ((monGenData == null) || (monGenData.Animal == null)) {
            return;
        }
        // The screen receives the Animal from the generation data, not the AnimalData field.
        var ss = gs.fact.GetInstance<IScreenService>();
        ss.ShowScreen(gs, "AnimalShow", true, monGenData.Animal);
    }
}
