/*
 * Destroys the realtime client instance when this behaviour's object is destroyed.
 */
using Domain.ClientServer;
using UnityEngine;

public class RealtimeClientCleanup : BaseBehaviour 
{
    void OnDestroy()
    {
        RealtimeClient.DestroyInstance();
    }
}
