/// <summary>
/// Controls part of SettingsData. It holds nothing yet.
/// </summary>
[System.Serializable]
public class SettingsDataControls
{
}
