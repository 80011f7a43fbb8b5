using UnityEngine;
using Prototype;

/// <summary>
/// Starts the game's managers before the first scene loads.
/// </summary>
public static class Boot
{
    /// <summary>
    /// The order matters: Game first (the others read Game.details and Game.showDynamicGameObjects),
    /// GameData before User (a first start copies GameData's animals), ThirdPartyAssets before the
    /// third-party managers (they are parented to it), User before HTMLHelper (it reads the
    /// location consent).
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void Initialize()
    {
        Game.Initialize();
        GameData.Initialize();
        User.Initialize();
        Audio.Initialize();
        Gallery.Initialize();
        ThirdPartyAssets.Initialize();
        XFacebook.Initialize();
        XInstagram.Initialize();
        HTMLHelper.Initialize();
    }
}
