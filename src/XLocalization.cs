using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts by key from the strings file, the TextAsset "Localization/Strings" in Resources:
/// {"entries":[{"key":"LoadingText","value":"Loading"}, ...]}.
/// </summary>
public static class XLocalization
{
    [System.Serializable]
    public class StringsFile
    {
        public List<Entry> entries = new List<Entry>();
    }

    [System.Serializable]
    public class Entry
    {
        public string key;
        public string value;
    }

    static Dictionary<string, string> strings = null;

    /// <summary>
    /// The text of aKey; an unknown key gives the key itself. The file is read on the first call.
    /// </summary>
    public static string Get(string aKey)
    {
        if (strings == null)
        {
            Load();
        }

        string text;
        if (strings.TryGetValue(aKey, out text))
        {
            return text;
        }

        return aKey;
    }

    static void Load()
    {
        strings = new Dictionary<string, string>();

        StringsFile file = JsonUtility.FromJson<StringsFile>(Resources.Load<TextAsset>("Localization/Strings").text);
        foreach (Entry entry in file.entries)
        {
            strings[entry.key] = entry.value;
        }
    }
}
