using UnityEngine;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Small helpers shared by the managers.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Creates the manager object "[aName]" with the component of the class called aName on it, so
    /// that class's Awake runs before this returns.
    /// </summary>
    public static GameObject CreateManagerObject(string aName)
    {
        return CreateManagerObject(aName, false);
    }

    /// <summary>
    /// As above; aThirdParty marks a third-party manager, hidden in the Hierarchy unless
    /// GameConfiguration.showThirdPartyGameObjects is set.
    /// </summary>
    public static GameObject CreateManagerObject(string aName, bool aThirdParty)
    {
        GameObject managerObject = new GameObject("[" + aName + "]");

        // Game classes sit in the global namespace, the data managers in Prototype.
        System.Type managerType = System.Type.GetType(aName);
        if (managerType == null)
        {
            managerType = System.Type.GetType("Prototype." + aName);
        }
        managerObject.AddComponent(managerType);

        if (aThirdParty && !Resources.Load<GameConfiguration>("GameConfiguration").showThirdPartyGameObjects)
        {
            managerObject.hideFlags = HideFlags.HideInHierarchy;
        }

        return managerObject;
    }

    /// <summary>
    /// Host part of a URL, e.g. "game.example.com" for "https://game.example.com/play/". An empty
    /// URL (not running in a web page) gives an empty string.
    /// </summary>
    public static string GetDomain(string aUrl)
    {
        if (string.IsNullOrEmpty(aUrl))
        {
            return string.Empty;
        }

        return new System.Uri(aUrl).Host;
    }
}

/// <summary>
/// Extension methods used throughout the game.
/// </summary>
public static class Extensions
{
    #region String
    public static string FirstCharToLower(this string aString)
    {
        if (string.IsNullOrEmpty(aString))
        {
            return aString;
        }

        return char.ToLowerInvariant(aString[0]) + aString.Substring(1);
    }

    public static string FirstCharToUpper(this string aString)
    {
        if (string.IsNullOrEmpty(aString))
        {
            return aString;
        }

        return char.ToUpperInvariant(aString[0]) + aString.Substring(1);
    }

    /// <summary>
    /// The characters in reverse order, e.g. "abc" gives "cba".
    /// </summary>
    public static string Reverse(this string aString)
    {
        char[] characters = aString.ToCharArray();
        System.Array.Reverse(characters);
        return new string(characters);
    }

    /// <summary>
    /// MD5 of the UTF-8 bytes as 32 lowercase hex digits.
    /// </summary>
    public static string ToMD5(this string aString)
    {
        byte[] hash;
        using (MD5 md5 = MD5.Create())
        {
            hash = md5.ComputeHash(Encoding.UTF8.GetBytes(aString));
        }

        StringBuilder result = new StringBuilder();
        foreach (byte b in hash)
        {
            result.Append(b.ToString("x2"));
        }
        return result.ToString();
    }
    #endregion

    #region Color
    /// <summary>
    /// A new opaque color from 0-255 values; the color it is called on is not used.
    /// </summary>
    public static Color RGB(this Color aColor, int aRed, int aGreen, int aBlue)
    {
        return new Color(aRed / 255f, aGreen / 255f, aBlue / 255f);
    }

    /// <summary>
    /// "#RRGGBB", e.g. "#EA7A2F"; alpha is left out.
    /// </summary>
    public static string ToHex(this Color aColor)
    {
        return "#" + Mathf.RoundToInt(aColor.r * 255f).ToString("X2")
                   + Mathf.RoundToInt(aColor.g * 255f).ToString("X2")
                   + Mathf.RoundToInt(aColor.b * 255f).ToString("X2");
    }
    #endregion

    #region Transform
    /// <summary>
    /// Local position to zero and local rotation to identity; aScaleToo also sets local scale to
    /// one.
    /// </summary>
    public static void Reset(this Transform aTransform, bool aScaleToo = true)
    {
        aTransform.localPosition = Vector3.zero;
        aTransform.localRotation = Quaternion.identity;

        if (aScaleToo)
        {
            aTransform.localScale = Vector3.one;
        }
    }
    #endregion

    #region Vector3
    /// <summary>
    /// A copy of the vector with z replaced.
    /// </summary>
    public static Vector3 SetZ(this Vector3 aVector, float aZ)
    {
        aVector.z = aZ;
        return aVector;
    }
    #endregion
}
