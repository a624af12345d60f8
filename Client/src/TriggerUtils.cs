/*
 * Builds invisible box triggers from a cube primitive and enlarges existing box, capsule or sphere
 * colliders in place.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;
using Services;

public class TriggerUtils
{
    // Creates a box trigger.  Use a name with the trigger subname so the Zone Exit trigger works.
    public static GameObject CreateBoxTrigger(GameState gs, Vector3 pos, Vector3 scale, string name)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        go.transform.localPosition = pos;
        go.transform.localScale = scale;
        go.name = name;

        // Disabling the renderer leaves the collider active but draws nothing.
        MeshRenderer rend = go.GetComponent<MeshRenderer>();
        if (rend != null)
        {
            rend.enabled = false;
        }

        // CreatePrimitive supplies a BoxCollider; marking it a trigger makes it raise trigger
        // events instead of blocking movement.
        BoxCollider coll = go.GetComponent<BoxCollider>();
        if (coll != null) { coll.isTrigger = true; }

        return go;
    }


    /// <summary>
    /// Multiplies every dimension by scale; e.g. scale 2 turns a box of size (1,2,1) into (2,4,2).
    /// Collider types other than box, capsule and sphere are left unchanged.
    /// </summary>
    public static void IncreaseColliderSize(Collider coll, float scale = 2)
    {
        BoxCollider box = coll as BoxCollider;
        if (box != null)
        {
            Vector3 orig = box.size;
            box.size = new Vector3(orig.x * scale, orig.y * scale, orig.z * scale);
        }
        CapsuleCollider capsule = coll as CapsuleCollider;
        if (capsule != null)
        {
            capsule.radius *= scale;
            capsule.height *= scale;
        }
        SphereCollider sphere = coll as SphereCollider;
        if (sphere != null)
        {
            sphere.radius *= scale;
        }
    }
}
