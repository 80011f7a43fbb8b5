/*
 * Palette of named colours looked up by field name through reflection. GetColor returns the first
 * public field whose name equals the argument as given or after FirstCharToLower, and falls back
 * to magenta. GetAllColors returns each public field name passed through FirstCharToUpper.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameDataPalette
{
  	public Color red;
    public Color green;
    public Color blue;
    public Color yellow;
    public Color orange;
    public Color pink;
    public Color purple;
    public Color brown;
    public Color white;
    public Color grey;
    public Color black;
    public Color gold;
    public Color silver;
    public Color bronze;
    public Color fire;
    public Color ice;

    /// <summary>
    /// Magenta fallback that GetColor returns when no field name matches.
    /// </summary>
    private Color noColor = new Color(1, 0, 1);

    public Color GetColor(string aColorName)
    {
        // GetFields with no binding flags returns public fields only, so the private noColor is
        // never among them.
        System.Reflection.FieldInfo[] fis = GetType().GetFields();
        foreach (System.Reflection.FieldInfo fi in fis)
        {
            if (fi.Name == aColorName)
            {
                return (Color)fi.GetValue(this);
            }
            else if (fi.Name == aColorName.FirstCharToLower())
            {
                return (Color)fi.GetValue(this);
            }
        }

        return noColor;
    }

    public List<string> GetAllColors()
    {
        List<string> result = new List<string>();

        System.Reflection.FieldInfo[] fis = GetType().GetFields();
        foreach (System.Reflection.FieldInfo fi in fis)
        {
            if (fi.Name == "noColor")
            {
                continue;
            }

            result.Add(fi.Name.FirstCharToUpper());
        }

        return result;
    }
}
