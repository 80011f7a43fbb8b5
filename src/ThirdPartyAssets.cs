using UnityEngine;

/// <summary>
/// The persistent parent object "[ThirdPartyAssets]" of the third-party managers (XFacebook,
/// XInstagram, HTMLHelper).
/// </summary>
public static class ThirdPartyAssets
{
    public static bool initialized = false;
    public static GameObject parentObject = null;

    public static void Initialize()
    {
        if (initialized)
            return;

        parentObject = new GameObject("[ThirdPartyAssets]");

        // Hidden in the Hierarchy unless third-party objects are to be shown.
        if (!Resources.Load<GameConfiguration>("GameConfiguration").showThirdPartyGameObjects) parentObject.hideFlags = HideFlags.HideInHierarchy;

        // Kept through scene loads, and with it every manager parented to it.
        Object.DontDestroyOnLoad(parentObject);

        initialized = true;

        Debug.Log("[ThirdPartyAssets] Available...");
    }
}
