/// <summary>
/// The "error" object of a Graph API answer; code 190 is an invalid access token.
/// </summary>
[System.Serializable]
public class XFacebookGraphError
{
    public string message;
    public string type;
    public int code;
}
