/// <summary>
/// A photo tag for the Graph API, as JSON {"tag_uid":"..."}.
/// </summary>
[System.Serializable]
public class XFacebookTag
{
    public string tag_uid;

    public XFacebookTag(string aUserId)
    {
        tag_uid = aUserId;
    }
}
