/*
 * Scales the horse's base movement from its animal's Agility, Speed and Stamina stats, once per
 * controller. The first attempt runs at start, and each update retries until the monster component
 * and its Vhorse generation data with an Animal can be read. A flag keeps the multipliers from
 * being applied more than once. When the object is the player's, the rider's turn speed comes from
 * the keyboard inputs before the stat scaling is applied.
 */
using System;
using UnityEngine;
using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services;

public class HorseMovementController : PlayerController {
    private bool _haveSetSpeedsBasedOnStats = false;

    private int ticksSinceZone;

    public override void InnerStart() {
        base.InnerStart();
        // The rider turns at the player's speed, not at the monsters' base turn speed.
        if (gameObject == PlayerObject.Get()) {
            RotateSpeed = WASDMovementInputs.RotateSpeed;
        }
        SetSpeedsBasedOnStats();
    }

    /// <summary>
    /// With allowReset, InnerStart runs first while the flag is still set, so its nested call
    /// returns early; the flag is cleared only afterwards, and the stats are then applied once
    /// below.
    /// </summary>
    public virtual void SetSpeedsBasedOnStats(bool allowReset = false) {
        if (allowReset) {
            InnerStart();
            _haveSetSpeedsBasedOnStats = false;
        }
        if (_haveSetSpeedsBasedOnStats) {
            return;
        }
        var monster = GetComponent<IWorldMonster>();
        if (monster == null) {
            return;
        }
        var genData = monster.GenData as VhorseMonsterGenData;
        // Missing generation data or Animal leaves the flag unset, so InnerUpdate tries again on
        // the next update.
        if ((genData == null) || (genData.Animal == null)) {
            return;
        }
        var agility = genData.Animal.GetStat((int)StatType.Agility).Curr * .65f;
        var speed = genData.Animal.GetStat((int)StatType.Speed).Curr * .75f;
        var stamina = genData.Animal.GetStat((int)StatType.Stamina).Curr * .75f;
        // The factor is max(20, stat*k - 50) / 50, so it never falls below 0.4. For example,
        // Agility 100 gives 65, which is under 70, so MoveSpeed is scaled by 0.4; Agility 200
        // gives 130, so it is scaled by 80/50 = 1.6. The multiplication compounds on whatever
        // MoveSpeed held, which is why the flag guards it.
        MoveSpeed *= System.Math.Max(20, (agility - 50f)) / 50f;
        RotateSpeed *= System.Math.Max(20, (speed - 50f)) / 50f;
        // JumpHeight is set outright, not scaled: Stamina 100 and Speed 100 give (75 + 75) / 250 =
        // 0.6.
        JumpHeight = (stamina + speed) / 250f;
        if (monster.DataObject != null) {
            long monsterId = 0;
            Int64.TryParse(monster.DataObject.Id, out monsterId);
        }
        _haveSetSpeedsBasedOnStats = true;
    }

    /// <summary>
    /// Runs the stat setup before the base update, so movement uses scaled speeds from the first
    /// update that the data is available.
    /// </summary>
    protected override void InnerUpdate() {
        if (!_haveSetSpeedsBasedOnStats) {
            SetSpeedsBasedOnStats();
        }
        base.InnerUpdate();
    }
}
