using UnityEngine;

/// <summary>
/// Settings data, which contains all inspector settings that need to be saved.
/// It holds different classes with definitions for difference sub-settings.
/// </summary>
public class SettingsData : ScriptableObject
{
  /// <summary>
  /// Shown read-only in the inspector; the default "New" holds until something else writes the
  /// version.
  /// </summary>
  [ReadOnly]
  public string version = "New";
  [ReadOnly]
  public DataIO.DataLocations dataLocation = DataIO.DataLocations.LocalPath;

  public bool loadSave = true;
  public bool overWriteIfNew = true;

  /// <summary>
  /// Each sub-settings group starts as a fresh instance, so none of them is null on a newly created
  /// asset.
  /// </summary>
  public SettingsDataSpecifics gameSpecifics = new SettingsDataSpecifics();
  public SettingsDataControls controls       = new SettingsDataControls();
  public SettingsDataAudio audio             = new SettingsDataAudio();
  public SettingsDataVideo video             = new SettingsDataVideo();
  public SettingsDataGraphics graphics       = new SettingsDataGraphics();
}
