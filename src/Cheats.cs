/*
 * Static cheat hook: Initialize sets the initialized flag once and logs, and Update returns early
 * until then.
 */
using UnityEngine;

public static class Cheats
{
    public static bool initialized = false;
    
    public static void Initialize()
    {
        if (initialized)
            return;

        initialized = true;

        Debug.Log("[Cheats] Available...");
    }

    public static void Update()
    {
        if (!initialized)
            return;


    }
}
