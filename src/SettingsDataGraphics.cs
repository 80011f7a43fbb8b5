/// <summary>
/// Graphics part of SettingsData. It holds nothing yet.
/// </summary>
[System.Serializable]
public class SettingsDataGraphics
{
}
