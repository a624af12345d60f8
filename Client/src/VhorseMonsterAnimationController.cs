/*
 * Maps short animation names to this model's clip names, then plays them on the object's Animation
 * component. The same clip is mirrored on an "avatar" child, when that child has the clip. Any
 * object whose name contains "Foal1" always plays the canter clip. Expanded and simplified names
 * are cached in the inherited dictionaries. A request that names a prerequisite animation plays
 * only when that prerequisite, or nothing, is current.
 */
using System;
using UnityEngine;
using Domain;
using Domain.Rpg;
using Common;

public class VhorseMonsterAnimationController : MonsterAnimationController {
    private System.Random _rand = new System.Random();
    private string currAnim = string.Empty;
    private bool checkedForFoal = false;
    private bool isFoal = false;

    private Animation anim;
    private Animation anim2;
    private GameObject monster;

    private static int total_times = 0;
    private static int change_times = 0;

    private float currAnimSpeed = 0f;

    private bool everSetAnimSpeed;

    private MovementController mc;

    public override float GetCrossFadeTime() {
        return 0.1f;
    }

    /// <summary>
    /// "run" expands to "Anim_trot_001", and any other name n becomes "Anim_n_001"; for example,
    /// "walk" becomes "Anim_walk_001". The foal check runs before the empty-name check, so a foal
    /// gets the canter clip even for an empty name.
    /// </summary>
    public override string ExpandAnimationName(string nm, float speed) {
        if (!checkedForFoal) {
            isFoal = (gameObject.name.IndexOf("Foal1") >= 0);
            checkedForFoal = true;
        }
        if (isFoal) {
            return "Anim_canter_001";
        }
        if (string.IsNullOrEmpty(nm)) {
            return string.Empty;
        }
        if (expandDict.ContainsKey(nm)) {
            return expandDict[nm];
        }
        var nmLong = nm;
        if (nm == "run") {
            nmLong = "trot";
        }
        nmLong = "Anim_" + nmLong + "_001";
        expandDict[nm] = nmLong;
        return nmLong;
    }

    /// <summary>
    /// This check treats only a name that starts with "Foal1" as a foal, and it does not set
    /// checkedForFoal. Names that are not foals come back unchanged.
    /// </summary>
    public override string SimplifyAnimationName(string nm) {
        if (!checkedForFoal) {
            isFoal = (gameObject.name.IndexOf("Foal1") == 0);
        }
        if (isFoal) { return "canter"; }
        if (string.IsNullOrEmpty(nm)) {
            return string.Empty;
        }
        if (simplifyDict.ContainsKey(nm)) {
            return simplifyDict[nm];
        }
        var nmShort = nm;
        simplifyDict[nm] = nmShort;
        return nmShort;
    }

    public override void PlayAnimation(string animName, WrapMode wrap = WrapMode.Loop, float animationSpeed = 1f, string prereqAnimation = "", PlayMode mode = PlayMode.StopAll) {
        if (mc == null) {
            mc = GetComponent<MovementController>();
        }
        if (string.IsNullOrEmpty(animName)) {
            return;
        }
        animationSpeed /= 1f;
        animName = ExpandAnimationName(animName, animationSpeed);
        // Once the requested clip is already current, its prerequisite is dropped so it can
        // replay.
        if (animName == currAnim) {
            prereqAnimation = string.Empty;
        }
        prereqAnimation = ExpandAnimationName(prereqAnimation, animationSpeed);
        if (monster == null) {
            monster = gameObject;
            if (monster == null) {
                return;
            }
        }
        if (anim == null) {
            anim = GameObjectUtils.GetComponentNamed<Animation>(monster, string.Empty);
            if (anim == null) { return; }
        }
        // The avatar's Animation is looked up on every call, and anim2 keeps its previous value
        // when no avatar child exists.
        var avatar = GameObjectUtils.FindChild(monster, "avatar");
        if (avatar != null) {
            anim2 = GameObjectUtils.GetComponentNamed<Animation>(avatar, string.Empty);
        }
        // Unknown clip names are ignored rather than crossfaded.
        if (anim[animName] == null) {
            return;
        }
        if (animName == "Anim_idle_001") {
            animationSpeed = 1f;
        }
        // Skips the request when a prerequisite is named and a different clip is playing. For
        // example, a request with prerequisite "walk" made during "Anim_idle_001" does nothing.
        if (!string.IsNullOrEmpty(prereqAnimation) && !string.IsNullOrEmpty(currAnim) && (currAnim != prereqAnimation) && (prereqAnimation != animName)) {
            return;
        }
        total_times++;
        var comp = GetComponent<IWorldMonster>();
        change_times++;
        currAnimSpeed = animationSpeed;
        everSetAnimSpeed = true;
        currAnim = animName;
        // Wrap mode and speed are set on the clip state before the crossfade, so the fade starts
        // with the new settings.
        anim[animName].wrapMode = wrap;
        anim[animName].speed = animationSpeed;
        anim.CrossFade(animName, CrossFadeTime);
        if ((anim2 != null) && (anim2[animName] != null)) {
            anim2[animName].wrapMode = wrap;
            anim2[animName].speed = animationSpeed;
            anim2.CrossFade(animName, CrossFadeTime);
        }
    }
}
