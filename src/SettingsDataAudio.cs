/// <summary>
/// Audio part of SettingsData. While mute is set, Audio plays no SFX.
/// </summary>
[System.Serializable]
public class SettingsDataAudio
{
    public bool mute = false;
}
