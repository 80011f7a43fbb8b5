using UnityEngine;

/// <summary>
/// Where saved data lives.
/// </summary>
public static class DataIO
{
    /// <summary>
    /// LocalPath is the app's own writable folder (Application.persistentDataPath).
    /// </summary>
    public enum DataLocations { LocalPath }

    /// <summary>
    /// Folder of the given location. LocalPath is the only one so far.
    /// </summary>
    public static string GetPath(DataLocations aDataLocation)
    {
        return Application.persistentDataPath;
    }
}
