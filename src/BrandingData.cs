using UnityEngine;

/// <summary>
/// Branding asset referenced by GameConfiguration. It holds nothing yet.
/// </summary>
public class BrandingData : ScriptableObject
{
}
