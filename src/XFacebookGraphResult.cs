/// <summary>
/// Body of a Graph API answer, read with JsonUtility: {"error":{"message":..,"type":..,"code":190}}.
/// </summary>
[System.Serializable]
public class XFacebookGraphResult
{
    public XFacebookGraphError error = new XFacebookGraphError();

    /// <summary>
    /// An answer without an error keeps code 0.
    /// </summary>
    public bool hasError { get { return error != null && error.code != 0; } }
}
