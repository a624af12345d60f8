/*
 * Holds the player GameObject in a static field, set by Set and read by Get. StopSendingCommands
 * calls StopUpdates on the player's PlayerController when both exist.
 */
using Domain;
using UnityEngine;

public class PlayerObject
{
    static GameObject _player = null;

    public static GameObject Get()
    {
        return _player;
    }

    public static void Set(GameObject go)
    {
        _player = go;
    }

    public static void StopSendingCommands()
    {
        GameObject player = Get();
        if (player != null)
        {
            PlayerController pc = player.GetComponent<PlayerController>();
            if (pc != null)
            {
                pc.StopUpdates();
            }
        }
    }
}
