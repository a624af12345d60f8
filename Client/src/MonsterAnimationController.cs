/*
 * Plays named animations on this object's Animation component with cross-fading and skips
 * redundant requests. Subclasses can rewrite names through ExpandAnimationName before the lookup.
 * PlayAnimation caches the object, its Animation and a MovementController on first use. It also
 * remembers the current clip and speed, so repeating the same clip at the same speed does nothing
 * until ResetAnimation clears that memory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Domain;
using Domain.Rpg;

public class MonsterAnimationController : BaseBehaviour
{
    protected IDictionary<string, string> expandDict = new Dictionary<string, string>();
    protected IDictionary<string, string> simplifyDict = new Dictionary<string, string>();
    private string currAnim = string.Empty;
    private System.Random _rand = new System.Random();

    public float CrossFadeTime = 0.2f;

    Animation anim;
    GameObject monster;

    private static int total_times = 0;
    private static int change_times = 0;
    private float currAnimSpeed = 0f;
    private bool everSetAnimSpeed = false;

    public virtual string ExpandAnimationName(string nm, float speed) { return nm; }
    public virtual float GetCrossFadeTime() { return 0.3f; }
    public virtual string SimplifyAnimationName(string nm) { return nm; }

    MovementController mc;

    public virtual void ResetAnimation()
    {
        everSetAnimSpeed = false;
    }

    public virtual void PlayAnimation(string animName, 
        WrapMode wrap = WrapMode.Loop,
        float animationSpeed = 1.0f, string prereqAnimation = "", PlayMode mode = PlayMode.StopAll)
    {
        if (mc == null)
        {
            mc = GetComponent<MovementController>();
        }

        if (string.IsNullOrEmpty(animName))
        {
            return;
        }
        animationSpeed /= 1f;
        animName = ExpandAnimationName(animName, animationSpeed);
        // Switching to the clip already playing drops any prerequisite, so the prerequisite check
        // below cannot block it.
        if (animName == currAnim)
        {
            prereqAnimation = string.Empty;
        }
        prereqAnimation = ExpandAnimationName(prereqAnimation, animationSpeed);
        if (monster == null)
        {
            monster = gameObject;
            if (monster == null)
            {
                return;
            }
        }

        if (anim == null)
        {
            anim = monster.GetComponentNamed<Animation>(string.Empty);
            if (anim == null)
            {
                return;
            }
        }
        if (anim[animName] == null)
        {
            return;
        }
        // When a prerequisite is given, it must be the clip now playing, or the request is
        // ignored. E.g. prereq "run" while "idle" plays returns here, but a request made while
        // nothing has played yet goes through.
        if (!string.IsNullOrEmpty(prereqAnimation) &&
            !string.IsNullOrEmpty(currAnim) && currAnim != prereqAnimation && prereqAnimation != animName)
        {
            return;
        }

        ++total_times;

        // The same clip at a speed within 0.00001 of the last one is a no-op, so repeated
        // per-frame calls do not restart the cross-fade.
        if (everSetAnimSpeed && currAnim == animName && Mathf.Abs(currAnimSpeed - animationSpeed) < 0.00001f)
        {
            return;
        }

        IWorldMonster mob = GetComponent<IWorldMonster>();

        ++change_times;

        currAnimSpeed = animationSpeed;
        everSetAnimSpeed = true;
        currAnim = animName;

        anim[animName].wrapMode = wrap;
        anim[animName].speed = animationSpeed;

        anim.CrossFade(animName, CrossFadeTime);
    }
}
