using UnityEngine;

/// <summary>
/// Per-frame debug checks, ticked from Game.Update beside Cheats.
/// </summary>
public static class Debugs
{
    /// <summary>
    /// Called every frame from Game.Update. There are no debug checks yet.
    /// </summary>
    public static void Update()
    {

    }
}
