/*
 * ScriptableObject holding the hierarchy visibility flags and references to the game's data
 * assets. Reload refills every reference by loading it from Resources under Data.
 */
using UnityEngine;

public class GameConfiguration : ScriptableObject
{
    public bool showDynamicGameObjects;
    public bool showThirdPartyGameObjects;
    public GameWrapper game;
    public BrandingData brandingData;
    public SettingsData settingsData;
    public UserData userData;

    public void Reload()
    {
        game = Resources.Load<GameWrapper>("Data/GameWrapper");
        brandingData = Resources.Load<BrandingData>("Data/BrandingData");
        settingsData = Resources.Load<SettingsData>("Data/SettingsData");
        userData = Resources.Load<UserData>("Data/UserData");
    }
}
