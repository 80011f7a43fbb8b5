using System;

/// <summary>
/// The user's location as the geo-location service answers it; the field names are its JSON keys.
/// </summary>
[Serializable]
public class UserDataGeoLocation
{
    public string ip;
    public string country_code;
    public string country_name;
    public string region_code;
    public string region_name;
    public string city;
    public string zip_code;
    public string time_zone;
    public float latitude;
    public float longitude;
    public int metro_code;
}
