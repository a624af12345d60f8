/*
 * Starts a coroutine that waits one second and, if the game state and monster generation service
 * exist, then every 1.13 seconds asks that service to cull monster visibility around the player's
 * x/z position. Rounds are skipped while a zone is generating or no player is set.
 */
using System.Collections;
using Domain;
using Domain.Rpg;
using UnityEngine;

public class MonsterVisibilityManager : BaseBehaviour
{
    void Start()
    {
        StartCoroutine(UpdateVisibility());
    }

    IEnumerator UpdateVisibility()
    {
        yield return new WaitForSeconds(1f);
        if (gs == null || gs.fact == null) yield break;

        IMonsterGenService mgs = gs.fact.GetInstance<IMonsterGenService>();
        if (mgs == null) yield break;

        while (true)
        {
            yield return new WaitForSeconds(1.13f); // Time delay between update iterations.
            if (UnityZoneGenService.GeneratingZone) continue;

            GameObject player = PlayerObject.Get();

            if (player == null) continue;

            Vector3 ppos = player.transform.localPosition;

            mgs.CullVisibilityNear(gs, ppos.x, ppos.z, Services.Rpg.MonsterService.MonsterVisibilityDistance, 10);
        }
    }
}
