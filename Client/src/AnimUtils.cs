/*
 * Finds an Animator by locating a singleton root object by name, then a named child under it, then
 * scanning that child's Animator components. An empty animator name returns the first Animator
 * found. Any missing step returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Domain;

public class AnimUtils
{
	public static Animator GetAnimator(string rootName, string objName, string animatorName="")
	{
		if (string.IsNullOrEmpty(rootName) || string.IsNullOrEmpty(objName))
			return null;

		if (string.IsNullOrEmpty(animatorName))
			animatorName=string.Empty;

		GameObject rootGo = GameObjectUtils.FindSingleton(rootName);
		if (rootGo==null)
			return null;

		GameObject go = GameObjectUtils.FindChild(rootGo, objName);
		if (go==null)
			return null;

		IList<Animator> targets = GameObjectUtils.GetComponents<Animator>(go);
		if (targets==null)
			return null;

		foreach (Animator anim in targets)
		{
			// The Animator's object name is lowercased before it is compared with animatorName.
			if (string.IsNullOrEmpty(animatorName) || (anim.name != null && anim.name.ToLower() == animatorName))
				return anim;
		}

		return null;
	}
}
