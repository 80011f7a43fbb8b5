/// <summary>
/// Serialized platform information kept in GameWrapper. It holds nothing yet.
/// </summary>
[System.Serializable]
public class GamePlatform
{
}
