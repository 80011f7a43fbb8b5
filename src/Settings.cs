using UnityEngine;

/// <summary>
/// Static facade over the SettingsData asset (Resources "Data/SettingsData"). The asset is
/// loaded, as a copy, on first access.
/// </summary>
public static class Settings
{
    static SettingsData settingsData = null;

    static SettingsData data
    {
        get
        {
            if (settingsData == null)
            {
                settingsData = Object.Instantiate(Resources.Load<SettingsData>("Data/SettingsData"));
            }
            return settingsData;
        }
    }

    public static SettingsDataAudio audio
    {
        get { return data.audio; }
        set { data.audio = value; }
    }
}
