/*
 * GetTime reports a fixed hour of 12; the other three methods have empty bodies.
 */
using UnityEngine;
using Domain;

public class SkySunUtils
{
    public static float GetTime()
    {
        return 12f;
    }

    public static void SetTime(float hour)
    {
    }


    public static void FreezeTime()
    {
    }


    public static void UnfreezeTime()
    {
    }
}
