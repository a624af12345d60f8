/*
 * Cycles forever through every clip on this object's Animation component, cross-fading to the next
 * clip every four seconds and logging its name. With no Animation component or no clips, the
 * coroutine ends at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HorseAnimator : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(AnimateHorse());
    }

    public IEnumerator AnimateHorse()
    {
        GameObject horse = transform.gameObject;
        if (horse == null || horse.GetComponent<Animation>() == null) { yield break; }
        IList<AnimationState> anims = new List<AnimationState>();
        foreach (AnimationState anim in horse.GetComponent<Animation>())
        {
            anims.Add(anim);
        }
        if (anims.Count < 1) { yield break; }
        int animId = 0;

        while (true)
        {
            // The modulo wraps the index; e.g. with 3 clips, animId 3 plays clip 0.
            int currId = animId % anims.Count;
            horse.GetComponent<Animation>().CrossFade(anims[currId].name, 0.1f);
            Debug.Log("Playing: " + anims[currId].name);
            yield return new WaitForSeconds(4f);
            animId++;
        }
    }
}
