using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serialized game identity kept in GameWrapper. The version field is free text and nothing here
/// parses it.
/// </summary>
[System.Serializable]
public class GameDetails 
{
    public string name = "Game Name";

    /*
     * Versions guideline: 
     * 
     * a.b.cv
     * a = major version, major game changes. A change in this version should be described in terms of a new game (major reset)
     * b = 2nd level version, smaller game changes like an update of UI or added game functionality. A change in this version should be described in terms of a somewhat new version of the same game with the same base.
     * c = 3rd level version, smaller changes like an added animal. A c version change should be described via documentation/comments, but possibly also app notes.
     * v = version stability indicator. 
     * 
     * Validation guideline
     * v value is: 1=alpha, 2=beta, 3=release candidate, 4=release. 
     * a/b/c values are entirely dependent on the game itself, but these valuess have no effects on the v value.
     * 
     * Naming benefits
     * Simplicity: There's no need to double-check the validation when you want to check for a version change: X.Y.Z is your only concern when verifying a change between versions.
     * Space saving: 1.0.0v takes up less space then vA.B.C, for example: v13.19.11 would be v1.19.11v, changing "1.0.0v" more efficient then "v13.19.11").
     */
    public string version = "0.1";
    
    /// <summary>
    /// Unity stores enum fields as their integer value, so reordering or inserting entries changes
    /// what saved assets mean.
    /// </summary>
    public enum DevelopmentVersions { Prototype, Alpha, Beta, RC, Release };
    public DevelopmentVersions developmentVersion = DevelopmentVersions.Alpha;
    /// <summary>
    /// Starts as an empty list, not null, on a new instance.
    /// </summary>
    public List<string> newFeatures = new List<string>();
}
