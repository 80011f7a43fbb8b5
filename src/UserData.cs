using UnityEngine;

/// <summary>
/// The user's own data: progress, location and location consent. User works on an instantiated
/// copy of it and saves that copy.
/// </summary>
public class UserData : ScriptableObject
{
    public UserDataProgress progress = new UserDataProgress();
    public UserDataGeoLocation geoLocation = new UserDataGeoLocation();
    public bool allowGeoLocation = false;
}
