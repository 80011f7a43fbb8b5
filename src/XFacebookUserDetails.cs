using UnityEngine;

/// <summary>
/// The signed-in Facebook user: id, name, email and profile picture.
/// </summary>
[System.Serializable]
public class XFacebookUserDetails
{
    public string userID;
    public string name;
    public string email;
    public Sprite profileImage;
}
