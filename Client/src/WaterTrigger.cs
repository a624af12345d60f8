/*
 * Logs when a collider enters or leaves this trigger and looks up its MovementController,
 * returning when there is none.
 */
using UnityEngine;

public class WaterTrigger : BaseBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("HIT WATER");
        MovementController mov = other.gameObject.GetComponent<MovementController>();
        if (mov == null) { return; }
    }

    private void OnTriggerExit(Collider other)
    {
        Debug.Log("LEFT WATER");
        if (other == null || other.gameObject == null) { return; }
        MovementController mov = other.gameObject.GetComponent<MovementController>();
        if (mov == null) { return; }
    }
}
